/*
 * Carries one discovered ControllerInfo to ControllerDiscovered handlers; only the constructor
 * sets it.
 */
using System;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Service
{
    public sealed class ControllerDiscoveredEventArgs : EventArgs
    {
        public ControllerInfo Controller { get; private set; }

        public ControllerDiscoveredEventArgs(ControllerInfo controller)
        {
            this.Controller = controller;
        }
    }
}
