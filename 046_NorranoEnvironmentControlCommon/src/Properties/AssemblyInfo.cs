using System.Runtime.CompilerServices;

// Norrano.SIV.Profile (052) derives its smart-fan stores from the internal SmartFanConfigAccessBase.
[assembly: InternalsVisibleTo("Norrano.SIV.Profile")]
