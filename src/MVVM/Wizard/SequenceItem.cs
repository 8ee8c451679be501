/*
 * Holds the display state of one item in a wizard's step sequence: its text, position flags,
 * enabled flag, stop state, command and index. Each of the six properties with a backing field
 * passes its setter through ChangeProperty with its own name, while Command and Index are plain
 * auto-properties.
 */
using System;
using System.Windows.Input;
using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.Wizard
{
    public class SequenceItem : ViewModelBase
    {
        private string _text;
        private bool _first;
        private bool _last;
        private bool _middle;
        private bool _enabled;
        private StopState _stopState;

        #region Properties
        public string Text 
        { 
            get { return _text; }
            set { ChangeProperty(ref _text, value, "Text"); }
        }

        /// <summary>
        /// First, Last and Middle are set independently, and nothing here keeps only one of them
        /// true.
        /// </summary>
        public bool First 
        { 
            get { return _first; }
            set { ChangeProperty(ref _first, value, "First"); }
        }

        public bool Last 
        { 
            get { return _last; }
            set { ChangeProperty(ref _last, value, "Last"); }
        }

        public bool Middle 
        { 
            get { return _middle; }
            set { ChangeProperty(ref _middle, value, "Middle"); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { ChangeProperty(ref _enabled, value, "Enabled"); }
        }

        public StopState StopState
        {
            get { return _stopState; }
            set { base.ChangeProperty(ref _stopState, value, propertyName: "StopState"); }
        }

        /// <summary>
        /// Set directly, without ChangeProperty, unlike the properties above.
        /// </summary>
        public ICommand Command { get; set; }

        public int Index { get; set; }

        #endregion
    }
}
