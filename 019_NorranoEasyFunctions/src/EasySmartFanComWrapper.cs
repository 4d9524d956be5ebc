using System;
using System.Runtime.InteropServices;
using Norrano.SystemManagement;
using Norrano.NativeAPI;
using Norrano.EasyFunctions.DataStructure;

namespace Norrano.EasyFunctions
{
    /// <summary>
    /// Utility wrapper class for IEasySmartFan
    /// </summary>
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IEasySmartFan))]
    [Guid("FF46D48D-4A3D-440F-A4F3-A5F632D4FE00")]
    // Set the class interface type to None 
    // and implement an interface explicitly if versioning of the class 
    // is expected and when exposing public methods for late binding. 
    // .NET clients should use the implicitly defined class interface. 
    [ClassInterface(ClassInterfaceType.None)]
    public class EasySmartFanComWrapper : IEasySmartFan
    {
        /// <summary>
        /// Created on first use, so constructing the COM object does no hardware access.
        /// </summary>
        private EasySmartFanGroupId m_groupMgr;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public EasySmartFanComWrapper()
        {
        }

        /// <summary>
        /// The representation of existence of Smart Fan Control feature in BIOS.
        /// </summary>
        public bool Supported { get; set; }

        /// <summary>
        /// Gets the EasySmartFan's group number
        /// </summary>
        /// <param name="pGroupNumber">
        /// Receives the number of group detected by group id manager.
        /// </param>
        public void GetGroupNumber(out uint pGroupNumber)
        {
            try
            {
                // Lazy creation is not guarded by a lock, so concurrent first calls may each build
                // a manager.
                if (null == m_groupMgr)
                    m_groupMgr = new EasySmartFanGroupId();

                m_groupMgr.GetGroupNumber(out pGroupNumber);
            }
            catch (Exception)
            {
                throw;
            }
        }
        
    }
}
