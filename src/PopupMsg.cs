/*
 * Shows a borderless, topmost notification form at the bottom-right of the primary screen's
 * working area, listing queued messages as HTML in a WebBrowser. A status field (Hidden, Showing,
 * Waiting, Hiding) picks actions from two dictionaries, one run when messages are added and one on
 * each timer tick; together they fade the form in, count down each message's livetime, drop
 * expired messages and fade out. FillMsg and the DocumentCompleted handler size and place the form
 * around the rendered HTML. Mouse input arrives through the public HookDown, HookMove and HookUp
 * in screen coordinates, which track hover over the close box and the left and top edge strips,
 * resize the form and save sizes to Props.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Csgl;
using Csgl.Classes;
using Csgl.Ext;

namespace Csgl.Popup
{
    public partial class PopupMsg : Form
    {
        /// <summary>
        /// Lifecycle of the popup: Hidden until a message arrives, Showing while opacity rises,
        /// Waiting while messages count down, Hiding while opacity falls.
        /// </summary>
        enum Status
        {
            Hidden,
            Showing,
            Waiting,
            Hiding
        }
        #region List Attr 
        /// <summary>
        /// Inset of the close box inside the header band, computed in the constructor as (20 - 16)
        /// / 2 = 2 pixels.
        /// </summary>
        int SizeOffsetCloseButton ;
        /// <summary>
        /// Messages currently displayed; each one's livetime is decremented on Waiting ticks and
        /// its Html() output is concatenated into the browser document.
        /// </summary>
        List<Msg> list = new List<Msg>();
        /// <summary>
        /// Thickness in pixels of the left and top resize strips, also used as the content margin.
        /// </summary>
        int SizeLineWidth = 10 ;
        int SizeCloseButton = 16;
        /// <summary>
        /// Caps the WebBrowser height, not the whole form; replaced from Props.Height in the
        /// constructor and again after a top-edge resize.
        /// </summary>
        int SizeMaxHeight = 500;
        int SizeHeaderHeight = 20;
        int SizeEmptySpace = 20;
        /// <summary>
        /// Captured once at construction, so all layout stays anchored to the primary screen's
        /// working area as it was then.
        /// </summary>
        Rectangle WorkingArea = Screen.PrimaryScreen.WorkingArea;

        public int debug_cnt;
        public CBool debug = new CBool(false);
        #region for Paint 
        SolidBrush brushButtonHover = new SolidBrush(SystemColors.Highlight);
        Pen penButtonBorder = new Pen(SystemColors.WindowFrame);
        Pen penContent = new Pen(SystemColors.ControlText, 2);
        #endregion for Paint
        #endregion List Attr
        #region Status Dictionary
        /// <summary>
        /// Per-status actions run by AddMsgFinish when messages arrive.
        /// </summary>
        Dictionary<Status, Action> status_addmsg = new Dictionary<Status, Action>();

        /// <summary>
        /// Per-status actions run by timer1_Tick; both dictionaries are read through the indexer,
        /// so every status needs an entry (see InitDicStatus).
        /// </summary>
        Dictionary<Status, Action> status_timer = new Dictionary<Status, Action>();
        #endregion Status Dictionary
        /// <summary>
        /// Holds the most recently constructed instance.
        /// </summary>
        public static PopupMsg popupBase;
        Status status;
        /// <summary>
        /// Opacity step per tick: 20 ticks take the form from 0 to 1, about two seconds at the
        /// Windows Forms timer's default 100 ms interval, which the designer leaves unchanged.
        /// </summary>
        double SpeedOpacity = 0.05;
        /// <summary>
        /// Livetime units removed from each message per Waiting tick, so a livetime counts timer
        /// ticks.
        /// </summary>
        int SpeedLifeTime = 1;
        #region for Setting Class 
        Props props;
        #endregion for Setting Class

        #region For HookMove
        /// <summary>
        /// Browser top plus one strip width; the form height is always the browser height plus
        /// this.
        /// </summary>
        int diff_y ;
        CBool mouseOverForm = new CBool();
        CBool mouseOverClose = new CBool();
        CBool mouseOverSizeLineWidth = new CBool();
        CBool mouseOverSizeLineHeight = new CBool();
        CBool mouseIsSizeLockWidth = new CBool();
        CBool mouseIsSizeLockHeight = new CBool();
        /// <summary>
        /// RectClose, RectSizeWidth and RectSizeHeight are in client coordinates, while RectForm is
        /// in screen coordinates, matching the points HookMove tests them against.
        /// </summary>
        Rectangle RectClose;
        Rectangle RectSizeWidth;
        Rectangle RectSizeHeight;
        Rectangle RectForm;
        /// <summary>
        /// Distance from the pointer to the form's left or top edge at mouse-down, so the edge
        /// keeps that offset instead of jumping to the pointer.
        /// </summary>
        int mouse_diff_x, mouse_diff_y;
        #endregion For HookMove
        public string HeadString { get; set; }

        #region ClickPopup()
        public delegate void ClickPopupDelegate(object obj);

        public event ClickPopupDelegate ClickPopup;
        public void FireClickPopup(object obj)
        {
            ClickPopup.On(()=>{ ClickPopup(obj); });
        }
        #endregion ClickpopupEvent()

        #region PopupMsg()
        public PopupMsg() : this(new Props()) { }
        /// <summary>
        /// InitializeComponent must run before the width from Props is applied, since it creates
        /// the controls and sets the designer size.
        /// </summary>
        public PopupMsg(Props saver)
        {
            props = saver;
            HeadString = "";
            SizeOffsetCloseButton = (SizeHeaderHeight - SizeCloseButton) / 2;
            popupBase = this;
            InitializeComponent();
            this.Size = new Size(saver.Width, this.Size.Height);
            SizeMaxHeight = saver.Height;

            #region Status
            InitDicStatus();
            #endregion Status
        }
        #endregion PopupMsg()
        #region PopupMsg_lambda
        public void InitDicStatus()
        {

            // Every status first gets a no-op in both dictionaries so lookups never miss; the
            // assignments below override only the statuses that act.
            Enum.GetValues(typeof(Status)).Cast<Status>().ToList().ForEach(x =>
            {
                status_addmsg[x] = () =>
                {

                };
                status_timer[x] = () => { };
            });
            // A message arriving while hidden starts the fade-in from fully transparent.
            status_addmsg[Status.Hidden] = () =>
            {
                Opacity = 0;
                status = Status.Showing;
                this.Show();
            };
            // A message arriving during fade-out cancels it at full opacity; during Showing or
            // Waiting adding only refreshes the content.
            status_addmsg[Status.Hiding] = () =>
            {
                Opacity = 1;
                status = Status.Waiting;
            };

            status_timer[Status.Showing] = () =>
            {
                Opacity += SpeedOpacity;
                Opacity.DoEq(1, () =>
                {
                    status = Status.Waiting;
                });
            };

            // Runs through mouseOverForm.Else, so the countdown depends on the hover flag HookMove
            // maintains. When all messages expire together the list is kept and fades out still
            // visible; otherwise only expired ones are removed and the content rebuilt. Example:
            // livetimes 1 and 5 become 0 and 4, so the first is removed.
            status_timer[Status.Waiting] = () =>
            {
                mouseOverForm.Else(() =>
                {
                    list.ForEach(x => { x.livetime -= SpeedLifeTime; });
                    var expired = list.Where(x => x.livetime <= 0).ToList();
                    if (list.Count == expired.Count)
                    {
                        status = Status.Hiding;
                    }
                    else if (expired.Count > 0)
                    {
                        expired.ForEach(x => list.Remove(x));
                        FillMsg();
                    }
                });
            };

            // Pointer over the form during fade-out restores full opacity and returns to Waiting;
            // otherwise opacity falls by SpeedOpacity until it reaches 0 and StatusToHidden clears
            // and hides.
            status_timer[Status.Hiding] = () =>
            {
                if (mouseOverForm)
                {
                    Opacity = 1;
                    status = Status.Waiting;
                }
                else
                {
                    Opacity -= SpeedOpacity;

                    (Opacity <= 0).If(() => {
                        StatusToHidden();
                    });
                }
            };
        }
        #endregion PopupMsg_lambda
        #region AddMsg
        public void AddMsg(Msg msg)
        {
            list.Add(msg);
            AddMsgFinish();
        }

        public void AddMsg(List<Msg> _list)
        {
            _list.ForEach(msg =>
            {
                list.Add(msg);
            });
            AddMsgFinish();
        }
        /// <summary>
        /// The status action runs before FillMsg so a hidden form is shown at opacity 0 before its
        /// content is laid out.
        /// </summary>
        private void AddMsgFinish()
        {
            status_addmsg[status]();
            FillMsg();
        }
        #endregion AddMsg

        protected virtual Panel CreatePanelFromMsg(object msg, int inner_width)
        {
            return new Panel();
        }

        protected virtual void CreatePanelHeader(int inner_width)
        {
            // A height of 0 leaves height unlimited, so the auto-sized label wraps at inner_width
            // and grows downward.
            lblHeader.MaximumSize = new Size(inner_width, 0);
            lblHeader.Text = HeadString;
            lblHeader.Location = new Point(SizeLineWidth, SizeLineWidth);
        }

        protected virtual void CreateWebBrowser(int y_gp)
        {
            webBrowser1.Location = new Point(SizeLineWidth, y_gp);

            // Height is left as-is here; DocumentCompleted sets it once the HTML has been
            // measured.
            webBrowser1.Size = new Size(this.Width - SizeLineWidth, webBrowser1.Size.Height);

            StringBuilder str = new StringBuilder(10_000);

            list.ForEach(msg => str.Append(msg.Html()));
            // The empty div with id "end" is the anchor DocumentCompleted scrolls to, bringing the
            // last message into view when content exceeds SizeMaxHeight.
            string  html = "<html><body style=\"font-size:12px;margin:0;padding:0\">" + str.ToString() + "<div id=\"end\"></div></body></html>";

            webBrowser1.DocumentText = html;
        }
        #region For ui 

        /// <summary>
        /// Lays out header and browser and pins the form to the bottom-right corner; an empty list
        /// leaves the previous layout. The browser loads its document later, so the height set here
        /// uses the old browser height and is corrected in webBrowser1_DocumentCompleted.
        /// </summary>
        private void FillMsg()
        {
            if (list.Count == 0)
            {
                return;
            }

            // Header text width leaves out the left strip and 30 pixels on the right, clear of the
            // close box.
            CreatePanelHeader(this.Width - SizeLineWidth - 30);

            // Example: header at y 10 with height 13 puts the browser at y 43, making diff_y 53.
            int y_gp = lblHeader.Size.Height + lblHeader.Location.Y + SizeEmptySpace;

            CreateWebBrowser(y_gp);

            diff_y = webBrowser1.Location.Y+ SizeLineWidth;
            Size = new Size(Size.Width, webBrowser1.Size.Height + diff_y);
            // Keeps the right edge one pixel inside the working area while the bottom sits on it.
            Location = new Point(WorkingArea.Right - Size.Width - 1, WorkingArea.Bottom - Height);
            RefreshRect();
        }
        private void gp_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
            {
                (sender as Panel).VerticalScroll.Value = e.NewValue;
            }
        }
        #endregion

        Label lblHeader;
        WebBrowser webBrowser1;

        #region Form Attr

        /// <summary>
        /// Recomputes hit-test rectangles from the current size and location after any move or
        /// resize. Example: width 350 puts the close box at x 332, y 2, 16 by 16, and the top strip
        /// from x 10 to 332.
        /// </summary>
        private void RefreshRect()
        {
            RectClose = new Rectangle(this.Width - SizeOffsetCloseButton - SizeCloseButton, SizeOffsetCloseButton, SizeCloseButton, SizeCloseButton);
            RectSizeWidth = new Rectangle(0, 0, SizeLineWidth, this.Height);

            RectSizeHeight = new Rectangle(SizeLineWidth, 0, (RectClose.X - SizeLineWidth), SizeLineWidth);

            RectForm = new Rectangle(Location, Size);
        }

        private void Form_Paint(object sender, PaintEventArgs e)
        {

            mouseOverClose.If(()=>{

                e.Graphics.FillRectangle(brushButtonHover, RectClose);
                e.Graphics.DrawRectangle(penButtonBorder, RectClose);

            });
            // The X is inset 4 pixels from the close box corners and drawn whether or not it is
            // hovered.
            e.Graphics.DrawLine(penContent, RectClose.Left + 4, RectClose.Top + 4, RectClose.Right - 4, RectClose.Bottom - 4);
            e.Graphics.DrawLine(penContent, RectClose.Left + 4, RectClose.Bottom - 4, RectClose.Right - 4, RectClose.Top + 4);

            // Separator sits halfway into the empty space below the header, spanning the label's
            // width.
            int line_y = lblHeader.Location.Y + lblHeader.Size.Height + SizeEmptySpace / 2;
            e.Graphics.DrawLine(penContent, lblHeader.Location.X, line_y, lblHeader.Location.X + lblHeader.Size.Width, line_y);

        }
        #endregion Form Attr
        #region For Form Event
        //for Timer for Fill PopMsg Opacity 
        private void timer1_Tick(object sender, EventArgs e)
        {
            status_timer[status]();
        }
        /// <summary>
        /// Clearing the list means the next AddMsg shows only new messages.
        /// </summary>
        void StatusToHidden()
        {
            list.Clear();
            this.Hide();
            status = Status.Hidden;
        }
        #region Hook
        /// <summary>
        /// Begins a resize when the press lands on an edge strip flagged by HookMove; for the top
        /// strip SizeMaxHeight is also reset from the current browser area.
        /// </summary>
        public void HookDown(int screen_x, int screen_y)
        {
            mouseOverSizeLineWidth.If(() =>
            {
                mouseIsSizeLockWidth = true;
                mouse_diff_x = screen_x - Location.X;
            });
            mouseOverSizeLineHeight.If(() =>
            {
                mouseIsSizeLockHeight = true;
                mouse_diff_y = screen_y - Location.Y;
                SizeMaxHeight = Size.Height - diff_y;
            });
        }
        /// <summary>
        /// Ending a width or height resize saves the size to Props and relays out; releasing over
        /// the close box hides the popup and drops all messages.
        /// </summary>
        public void HookUp(int screen_x, int screen_y)
        {
            mouseIsSizeLockWidth.IfOff(() => { props.Width = Size.Width;FillMsg(); });
            mouseIsSizeLockHeight.IfOff(() => { SizeMaxHeight = Size.Height - diff_y; props.Height = SizeMaxHeight; FillMsg(); });
            mouseOverClose.If(()=>{

             StatusToHidden();
            });
        }
        #region HookMove 

        void HookMove_ChangeSizeWidth(Point screen_p)
        {
            this.SuspendLayout();

            // Right edge stays anchored. Example: working area right 1920, form left 1570, press
            // at 1573 gives mouse_diff_x 3; moving to 1473 gives width 1920 - 1473 + 3 = 450 and
            // left 1469.
            Size = new Size(WorkingArea.Right - screen_p.X + mouse_diff_x, Size.Height);
            Location = new Point(WorkingArea.Right - Size.Width - 1, Location.Y);
            RefreshRect();
            this.ResumeLayout();
            this.Invalidate();
        }
        void HookMove_ChangeSizeHeight(Point screen_p)
        {
            this.SuspendLayout();

            // Bottom stays anchored the same way using mouse_diff_y, with the one-pixel gap at the
            // bottom.
            Size = new Size(Size.Width, WorkingArea.Bottom - screen_p.Y + mouse_diff_y);
            Location = new Point(Location.X, WorkingArea.Bottom - Size.Height - 1);
            RefreshRect();
            this.ResumeLayout();
            this.Invalidate();
        }
        /// <summary>
        /// Called on each move outside the form to drop hover state for the close box, both strips
        /// and the form, resetting cursor and close-box paint alongside.
        /// </summary>
        void HookMove_Leave()
        {

            mouseOverClose.IfOff(() =>
            {

                Invalidate();
            });
            mouseOverSizeLineWidth.IfOff(() => Cursor = Cursors.Default);
            mouseOverSizeLineHeight.IfOff(() => Cursor = Cursors.Default);
            debug.If(mouseOverForm, ()=>{

                BackColor = SystemColors.Control;
            });
            mouseOverForm.Off();
        }
        /// <summary>
        /// Switches between resize and default cursors as the client point enters or leaves each
        /// strip, recording the hover in the flags HookDown reads.
        /// </summary>
        void HookMove_CheckOverSize(Point p)
        {
            RectSizeWidth.Contains(p).Do(() =>
            {
                mouseOverSizeLineWidth.ElseOn(() =>
                {
                    Cursor = Cursors.SizeWE;
                });
            }, () =>
             {
                 mouseOverSizeLineWidth.IfOff(() => Cursor = Cursors.Default);
             });

            RectSizeHeight.Contains(p).Do(() =>
            {
                mouseOverSizeLineHeight.ElseOn(() =>
                {
                    Cursor = Cursors.SizeNS;
                });
            }, () =>
            {
                mouseOverSizeLineHeight.IfOff(() => Cursor = Cursors.Default);
            });
        }

        void HookMove_CheckClose(Point p)
        {
            mouseOverClose.DoChange(RectClose.Contains(p), ()=>{ Invalidate(); });
        }
        /// <summary>
        /// arg's position is screen
        /// </summary>
        public void HookMove(int x, int y)
        {

            Point screen_p;
            // Ignores the pointer while hidden unless a hover is still registered, so that hover
            // can still be cleared by HookMove_Leave.
            if (status == Status.Hidden && !mouseOverForm)
            {
                return;
            }

            screen_p = new Point(x, y);
            // The screen point is tested against RectForm, the client point against the close box
            // and strips.
            var form_p = this.PointToClient(screen_p);

            // Resizing runs before hit-testing, so the rectangles tested below already reflect the
            // new size.
            mouseIsSizeLockWidth.If(() => { HookMove_ChangeSizeWidth(screen_p); });
            mouseIsSizeLockHeight.If(() => { HookMove_ChangeSizeHeight(screen_p); });

            RectForm.Contains(screen_p).Do(() =>
            {
                debug.If(!mouseOverForm,() => { BackColor = SystemColors.ActiveCaption; });
                mouseOverForm.On();

                HookMove_CheckClose(form_p);

                HookMove_CheckOverSize(form_p);

            }, () =>
            {
                HookMove_Leave();
            });
        }
        #endregion HookMove
        #endregion Hook

        /// <summary>
        /// Keeps hit-test rectangles matching any size change, including ones made by layout rather
        /// than by the hooks.
        /// </summary>
        private void Form_SizeChanged(object sender, EventArgs e)
        {
            RefreshRect();
        }

        #endregion For Form  Event
        private void Form_Shown(object sender, EventArgs e)
        {
            RefreshRect();
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Height of the whole rendered body, including content beyond the visible area.
            int content_height = webBrowser1.Document.Body.ScrollRectangle.Height;
            // Content height capped at SizeMaxHeight; anything taller scrolls. Example: 800 with a
            // cap of 350 gives 350.
            webBrowser1.Size = new Size(this.Width - SizeLineWidth, Math.Min(content_height, SizeMaxHeight));

            diff_y = webBrowser1.Location.Y + SizeLineWidth;
            Size = new Size(Size.Width, webBrowser1.Size.Height + diff_y);
            Location = new Point(WorkingArea.Right - Size.Width - 1, WorkingArea.Bottom - Height);
            RefreshRect();

            HtmlElement el = webBrowser1.Document.GetElementById("end");
            el.If(() =>
            {
                el.ScrollIntoView(true);
            });

        }
    }

}
