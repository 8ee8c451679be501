/*
 * Groups controls so they can be enabled or disabled together through one Enabled property.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    public class ControlGroup : List<Control>
    {
        public ControlGroup()
        { }

        public ControlGroup(IEnumerable<Control> controls)
            : base (controls)
        { }
        
        public bool Enabled
        {
            get
            {
                // The getter reports only the first control's state. An empty group reads false,
                // and setting the property on an empty group does nothing.
                if (this.Count == 0)
                    return false;
                return this[0].Enabled;
            }
            set
            {
                foreach (var control in this)
                {
                    control.Enabled = value;
                }
            }
        }
    }
}
