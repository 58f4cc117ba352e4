/*
 * Builds one cache object per factory on first use: the first Get calls the subclass's Create, and
 * each later Get returns that same stored instance.
 */
using UnityEngine;

namespace Jalrinor.Cs.Reflections
{
    public abstract class AbsCacheFactory<ICache>
    {

        #region Variables

        protected ICache iCache;

        #endregion

        #region Methods

        protected abstract ICache Create();

        public ICache Get()
        {
            if (iCache == null)
            {
                // If Create returns null, iCache stays null and the next Get calls Create again.
                iCache = Create();
            }
            return iCache;
        }

        #endregion

    }

}
