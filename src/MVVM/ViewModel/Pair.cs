/*
 * One port row in a selection list: its name and role, whether it is checked, shown, present and
 * locked, and whether it can be changed. Only Checked and Enabled raise change notifications; a
 * Locked pair always reports Enabled as false.
 */
using System;
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class Pair : ViewModelBase, ICloneable
    {
        private bool _checked;
        private bool _enabled;

        public Pair(string name, string role, bool isChecked, bool isVisible, bool isEnabled, bool exist, bool locked)
        {
            Name = name;
            Role = role;
            Checked = isChecked;
            Visible = isVisible;
            Enabled = isEnabled;
            Exist = exist;
            Locked = locked;
        }

        public string Name { get; set; }

        public string Role { get; set; }

        public bool Visible { get; set; }

        public bool Exist { get; set; }

        public bool Locked { get; set; }

        public bool IsManagement
        {
            get { return Role == "node_mgmt"; }
        }

        public bool IsData
        {
            get { return Role == "data"; }
        }

        public bool Checked
        {
            get { return _checked; }
            set { ChangeProperty(ref _checked, value, () => Checked); }
        }

        public bool Enabled
        {
            // Locked wins over the stored flag, so setting Enabled to true has no visible effect
            // on a locked pair.
            get { return !Locked && _enabled; }
            set { ChangeProperty(ref _enabled, value, () => Enabled); }
        }

        #region ICloneable Members
        public object Clone()
        {
            // Enabled is copied from its getter, so a locked pair's clone stores false for it and
            // stays locked.
            return new Pair(Name, Role, Checked, Visible, Enabled, Exist, Locked);
        }
        #endregion
    }
}
