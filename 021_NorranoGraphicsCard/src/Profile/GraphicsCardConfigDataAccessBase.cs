/*
 * Abstract contract for one profile store: Read fills the caller's variable through its ref
 * parameter, Write stores the given profile, Delete removes it, and Exists reports whether it is
 * present.
 */
using Norrano.GraphicsCard.Common.Profiles;

namespace Norrano.GraphicsCard.Profile
{
    internal abstract class GraphicsCardConfigDataAccessBase
    {
        #region Constructor

        protected GraphicsCardConfigDataAccessBase()
        {
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Returns false unless a store overrides it.
        /// </summary>
        public virtual bool Exists
        {
            get
            {
                return false;
            }
        }

        #endregion Properties

        #region Abstract Method

        public abstract void Read(ref GraphicsCardConfigData pProfileData);

        public abstract void Write(ref GraphicsCardConfigData newProfileData);

        public abstract void Delete();

        #endregion Abstract Method
    }
}
