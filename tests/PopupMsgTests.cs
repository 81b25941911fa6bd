/*
 * Drives the popup panel on the real screen. Each test builds a PopupMsg, gives it messages, and
 * feeds it pointer positions and button events through the Hook methods. It then asserts on
 * visibility, opacity, size, cursor and the saved Props. Pump runs the Windows Forms message loop
 * so the panel's timer advances, which lets timed behaviour happen on the test thread. Shown
 * returns a panel that has fully faded in, and most tests start from it. The assembly attribute
 * turns off parallel runs, so the tests run one at a time; the last tests check Msg.Html, CBool
 * and Ext on their own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Csgl.Classes;
using Csgl.Ext;
using Csgl.Popup;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Csgl.Popup.Tests
{
    public class PopupMsgTests
    {
        /// <summary>
        /// The caller's part: a Props that stores the size the panel saves.
        /// </summary>
        class SavedProps : Props
        {
            /// <summary>
            /// These are auto-properties, so whatever the panel writes back is kept for the
            /// asserts; the panel starts out 300 wide and 350 high.
            /// </summary>
            public override int Width { get; set; } = 300;
            public override int Height { get; set; } = 350;
        }

        /// <summary>
        /// This is read once when the class loads. Tests compare panel edges against it and use its
        /// top-left corner as a point off the panel.
        /// </summary>
        static Rectangle WorkingArea = Screen.PrimaryScreen.WorkingArea;

        /// <summary>
        /// Pumps messages, so the panel's timer ticks, until the condition holds or the time is up.
        /// </summary>
        static bool Pump(Func<bool> until, int ms = 5000)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked before each pass, so a condition that already holds returns
            // without waiting.
            while (!until() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            // The condition is checked once more after the loop, so one that turned true on the
            // last pass still counts; false means the time ran out.
            return until();
        }

        static PopupMsg Shown(Props props, int livetime = 100)
        {
            var popup = new PopupMsg(props) { HeadString = "Head" };
            // The default life of 100 ticks is about ten seconds, going by Msg's comment. This is
            // long enough that the message outlives the test unless the test shortens it.
            popup.AddMsg(new Msg("one", livetime));
            Assert.True(Pump(() => popup.Opacity == 1));
            return popup;
        }

        [Fact]
        public void AddMsg_ShowsPanelAtLowerRightAndFadesIn()
        {
            var props = new SavedProps();
            using (var popup = new PopupMsg(props) { HeadString = "Head" })
            {
                popup.AddMsg(new Msg("one", 100));
                popup.AddMsg(new List<Msg> { new Msg("two", 100) });

                Assert.True(popup.Visible);
                // Right after AddMsg the panel is shown but fully transparent; the fade-in only
                // moves on while Pump runs.
                Assert.Equal(0, popup.Opacity);
                Assert.Equal(props.Width, popup.Width);
                // The right edge is expected one pixel inside the working area, and the bottom
                // edge exactly on it.
                Assert.Equal(WorkingArea.Right - 1, popup.Right);
                Assert.Equal(WorkingArea.Bottom, popup.Bottom);
                Assert.Equal("Head", popup.Controls.OfType<Label>().Single().Text);
                Assert.True(Pump(() => popup.Opacity == 1));
            }
        }

        [Fact]
        public void ExpiredMessages_FadeOutAndHide_UnlessAMessageArrives()
        {
            using (var popup = Shown(new SavedProps(), 2))
            {
                Assert.True(Pump(() => !popup.Visible));

                popup.AddMsg(new Msg("two", 2));
                Assert.True(Pump(() => popup.Opacity == 1));
                // This waits until the fade-out has begun. A new message must then bring opacity
                // back to 1 at once, with no pumping in between.
                Assert.True(Pump(() => popup.Opacity < 1));
                popup.AddMsg(new Msg("three", 100));
                Assert.Equal(1, popup.Opacity);
                // A condition that is always false turns Pump into a plain 500 ms wait that keeps
                // the timer running.
                Pump(() => false, 500);
                Assert.True(popup.Visible);
                Assert.Equal(1, popup.Opacity);
            }
        }

        [Fact]
        public void Hover_KeepsMessagesAlive_LeavingLetsThemExpire()
        {
            using (var popup = Shown(new SavedProps(), 10))
            {
                // The hooks take screen coordinates, so this is the panel's centre on screen.
                popup.HookMove(popup.Left + popup.Width / 2, popup.Top + popup.Height / 2);
                Pump(() => false, 1500);
                Assert.True(popup.Visible);
                Assert.Equal(1, popup.Opacity);

                // The second of life left when the pointer came is still there once it leaves.
                popup.HookMove(WorkingArea.Left, WorkingArea.Top);
                // For 400 ms after leaving, opacity must stay at 1. This shows the 1.5 s hover
                // took nothing from the 10 ticks of life.
                Assert.False(Pump(() => popup.Opacity < 1, 400));

                Assert.True(Pump(() => popup.Opacity < 1));
                popup.HookMove(popup.Left + popup.Width / 2, popup.Top + popup.Height / 2);
                Assert.True(Pump(() => popup.Opacity == 1));
                popup.HookMove(WorkingArea.Left, WorkingArea.Top);
                Assert.True(Pump(() => !popup.Visible));
            }
        }

        [Fact]
        public void HookUpOnTheX_ClosesThePanel()
        {
            using (var popup = Shown(new SavedProps()))
            {
                // Moving first puts the pointer over the close button near the top-right corner;
                // the release there closes the panel with no pumping.
                popup.HookMove(popup.Right - 10, popup.Top + 10);
                popup.HookUp(popup.Right - 10, popup.Top + 10);
                Assert.False(popup.Visible);
            }
        }

        [Fact]
        public void DraggingTheLeftEdge_WidensThePanelAndSavesTheWidth()
        {
            var props = new SavedProps();
            using (var popup = Shown(props))
            {
                var msg = new Msg("two", 100);
                popup.AddMsg(msg);
                // x is 5 px inside the left edge, which grabs that edge; y is 30 px below the top,
                // away from the top-edge zone.
                int width = popup.Width, right = popup.Right, x = popup.Left + 5, y = popup.Top + 30;
                popup.HookMove(x, y);
                Assert.Equal(Cursors.SizeWE, popup.Cursor);
                popup.HookDown(x, y);
                popup.HookMove(x - 50, y);
                Assert.True(popup.Width > width);
                Assert.Equal(right, popup.Right);
                // The pointer, now left of the old edge, still hovers the panel.
                Assert.False(Pump(() => msg.livetime < 100, 400));

                popup.HookUp(x - 50, y);
                // Only the release stores the new width in Props.
                Assert.Equal(popup.Width, props.Width);
            }
        }

        [Fact]
        public void DraggingTheTopEdge_RaisesThePanelAndSavesTheHeightCap()
        {
            var props = new SavedProps();
            using (var popup = Shown(props))
            {
                var msg = new Msg("two", 100);
                popup.AddMsg(msg);
                int height = popup.Height, x = popup.Left + popup.Width / 2, y = popup.Top + 5;
                // The space is the part of the panel's height not used by the WebBrowser. The
                // saved height is expected to be the browser's part only: for example, with a 350
                // px panel and a 320 px browser the space is 30, so a drag to 390 saves 360.
                int browser_space = height - popup.Controls.OfType<WebBrowser>().Single().Height;
                popup.HookMove(x, y);
                Assert.Equal(Cursors.SizeNS, popup.Cursor);
                popup.HookDown(x, y);
                popup.HookMove(x, y - 40);
                int dragged = popup.Height;
                Assert.True(dragged > height);
                Assert.False(Pump(() => msg.livetime < 100, 400));

                popup.HookUp(x, y - 40);
                Assert.Equal(dragged - browser_space, props.Height);
            }
        }

        [Fact]
        public void FireClickPopup_ReachesEachSubscribedHandler()
        {
            using (var popup = new PopupMsg())
            {
                var first = new List<object>();
                var second = new List<object>();
                PopupMsg.ClickPopupDelegate handler = obj => first.Add(obj);
                PopupMsg.ClickPopupDelegate handler2 = obj => second.Add(obj);
                popup.ClickPopup += handler;
                popup.ClickPopup += handler2;

                popup.FireClickPopup("a");
                popup.ClickPopup -= handler;
                popup.FireClickPopup("b");
                popup.ClickPopup -= handler2;
                popup.FireClickPopup("c");

                // The handler removed after "a" got only "a"; "c" went out with no subscribers and
                // reached no list.
                Assert.Equal(new object[] { "a" }, first);
                Assert.Equal(new object[] { "a", "b" }, second);
            }
        }

        [Fact]
        public void Debug_ColoursThePanelWhileHovered()
        {
            using (var popup = Shown(new SavedProps()))
            {
                // debug is a CBool, so On sets the flag in place on the panel.
                popup.debug.On();
                popup.HookMove(popup.Left + popup.Width / 2, popup.Top + popup.Height / 2);
                Assert.Equal(SystemColors.ActiveCaption, popup.BackColor);
                popup.HookMove(WorkingArea.Left, WorkingArea.Top);
                Assert.Equal(SystemColors.Control, popup.BackColor);
            }
        }

        [Fact]
        public void Html_EncodesTheText()
        {
            // The < character must appear encoded, not as raw markup.
            Assert.Contains("a&lt;b", new Msg("a<b", 1).Html());
        }

        [Fact]
        public void CBool_ActsOncePerChange()
        {
            var flag = new CBool();
            int runs = 0;
            // ElseOn, IfOff and DoChange each act only when the flag changes, so only the first
            // call of each pair runs: that is 3 runs in all.
            flag.ElseOn(() => runs++);
            flag.ElseOn(() => runs++);
            Assert.True(flag);
            flag.IfOff(() => runs++);
            flag.IfOff(() => runs++);
            Assert.False(flag);
            flag.DoChange(true, () => runs++);
            flag.DoChange(true, () => runs++);
            Assert.True(flag);
            Assert.Equal(3, runs);
        }

        [Fact]
        public void Ext_GuardsDoNothingOnNull()
        {
            // Casting null picks an overload: object picks Ext.If(object), and Action, being a
            // Delegate, picks Ext.On.
            int runs = 0;
            ((object)null).If(() => runs++);
            ((Action)null).On(() => runs++);
            Assert.Equal(0, runs);
        }
    }
}
