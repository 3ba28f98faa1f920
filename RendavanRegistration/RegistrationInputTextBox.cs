/*
 * A text box that clears its ContextMenu and skips base mouse-down handling for right-button
 * presses, passing other buttons through.
 */
using System.Windows.Forms; 

namespace RendavanRegistration
{
    public class RegistrationInputTextBox : TextBox
    {
        public RegistrationInputTextBox()
        {
            this.ContextMenu = null;
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                base.OnMouseDown(e);
            }
        }
    }
}
