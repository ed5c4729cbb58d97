/*
 * Windows Forms designer class for the panel control, holding a control reference that its
 * constructor sets to null.
 */
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace GLAPPanel
{
    public class HKGLAPPanelControlDesign : System.Windows.Forms.Design.ControlDesigner
    {
        private HKGLAPPanelControl PanelControl;

        public HKGLAPPanelControlDesign()
        {
            this.PanelControl = null;
        }
    }
}
