/*
 * Contract for a game run in a GameForm: a time-step Update plus background, middle and foreground
 * drawing hooks.
 */
using System.Drawing;

namespace IxlaNex.GameLib
{
    public interface IGame
    {
        GameForm GameForm
        {
            get;
            set;
        }

        void Update(float deltaTime);
        void DrawBackground(Bitmap bmp, Graphics g);
        void DrawMiddle(Bitmap bmp, Graphics g);
        void DrawForeground(Bitmap bmp, Graphics g);
    }
}
