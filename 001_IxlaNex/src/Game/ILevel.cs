/*
 * A named level filled line by line through a parser, checked for completeness, listing commands
 * and creating its game logic.
 */
namespace Game
{
    public interface ILevel
    {
        string Name
        {
            get;
            set;
        }

        bool ParseLine(string line, GameParser parser);

        bool IsComplete();

        string[] GetCommands();

        IGameLogic CreateGameLogic();
    }
}
