/*
 * Delegate signature for NVIDIA GeForce configuration-changed events.
 */
namespace Norrano.GraphicsCard.Common.Nvidia
{
    public delegate void NvidiaGeForceConfigChangedEventHandler(object sender, NvidiaGeForceConfigChangedEventArgs e);
}
