using System;
using System.Linq;
using System.Windows.Forms;
using Csgl.Popup;

namespace Example
{
    /// <summary>
    /// Shows one message a command-line argument and forwards the pointer to the panel's hooks, as
    /// the calling program's global mouse hook would.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var popup = new PopupMsg();
            popup.HeadString = "Example";
            popup.VisibleChanged += (s, e) =>
            {
                if (!popup.Visible)
                {
                    Application.Exit();
                }
            };
            popup.AddMsg(args.Select(text => new Msg(text, 50)).ToList());

            // Stands in for the global mouse hook: polls the pointer in screen coordinates.
            var hook = new Timer { Interval = 20 };
            bool down = false;
            hook.Tick += (s, e) =>
            {
                var p = Control.MousePosition;
                popup.HookMove(p.X, p.Y);
                bool left = (Control.MouseButtons & MouseButtons.Left) != 0;
                if (left && !down)
                {
                    popup.HookDown(p.X, p.Y);
                }
                else if (!left && down)
                {
                    popup.HookUp(p.X, p.Y);
                }
                down = left;
            };
            hook.Start();
            Application.Run();
        }
    }
}
