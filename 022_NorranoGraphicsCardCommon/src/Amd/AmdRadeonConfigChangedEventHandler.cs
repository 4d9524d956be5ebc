/*
 * Delegate signature for AMD Radeon configuration-changed events, carrying the sender and the
 * changed feature.
 */
namespace Norrano.GraphicsCard.Common.Amd
{
    using Norrano.GraphicsCard.Common.Nvidia;
    using Norrano.GraphicsCard.Common.Amd;

    public delegate void AmdRadeonConfigChangedEventHandler(object sender, AmdRadeonConfigChangedEventArgs e);
}
