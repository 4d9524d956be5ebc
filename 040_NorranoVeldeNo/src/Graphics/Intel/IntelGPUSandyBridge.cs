/*
 * Its constructor runs no detection, so Supported stays false.
 */
using Norrano.VeldeNo.DataStructure;

namespace Norrano.VeldeNo.Graphics.Intel
{
    partial class IntelGPUSandyBridge : IntegratedGPU
    {
        public IntelGPUSandyBridge()
        {

        }
    }
}
