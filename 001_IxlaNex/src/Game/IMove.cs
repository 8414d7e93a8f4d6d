/*
 * A move acts on the given scene each time DoNextStep is called.
 */
using IxlaNex;

namespace Game
{
    public interface IMove
    {
        void DoNextStep(StickmanDocument scene);

    }
}
