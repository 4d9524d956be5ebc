/*
 * Empty placeholder class whose constructor does nothing.
 */
namespace Norrano.VeldeNo.ClockGenerators.IDT
{
   class IDTClockBufferBase
   {
      public IDTClockBufferBase()
      {
      }
   }
}
