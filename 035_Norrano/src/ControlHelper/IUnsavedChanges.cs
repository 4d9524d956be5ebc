/*
 * Contract for unsaved configuration: a changed flag, a change check, a save call and a completion
 * event.
 */
using System;

namespace Norrano.ControlHelper
{
    public interface IUnsavedChanges
    {
        event EventHandler SaveConfigurationCompleted;

        bool ConfigurationChanged
        { get; set; }

        bool IsConfigurationChange();

        void SaveConfiguration();
    }
}
