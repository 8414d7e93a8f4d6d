/*
 * Contract for game logic that loads a level with a life count, advances by steps, and reacts to
 * mouse down and up.
 */
using IxlaNex;

namespace Game
{
    public interface IGameLogic
    {

        void LoadLevel(GameForm game, StickmanDocument scene, int life);

        void DoNextStep(GameForm game, StickmanDocument scene);

        void MouseDown(GameForm game, StickmanDocument scene);

        void MouseUp(GameForm game, StickmanDocument scene);
    }
}
