/*
 * Supplies popup width and height: fixed 350 here, setters discard values, virtual so a subclass
 * can persist resized sizes.
 */
namespace Csgl.Popup
{
    public class Props
    {
        /// <summary>
        /// 視窗寬度
        /// </summary>
        public virtual int Width
        {
            get { return 350; }
            set { }
        }
        /// <summary>
        /// 視窗高度
        /// </summary>
        public virtual int Height
        {
            get { return 350; }
            set { }
        }
    }

}
