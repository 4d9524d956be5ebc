/*
 * Declares one Changed event for listeners to power supply management changes.
 */
#region Using Definition

using System;

#endregion
namespace Norrano.EnvironmentControl.Common.PowerManagementProtocol
{
    public interface IPowerSupplyManagementEventHandler
    {
        event EventHandler Changed;
    }
}
