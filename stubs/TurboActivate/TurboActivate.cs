// Stand-in for the licence server client (TurboActivate), written for this project from its
// callers. It ALWAYS REFUSES: no product key is ever valid, no trial is granted, nothing activates
// and no copy is genuine. It holds no key and offers no way around the licence check. Compiled into
// WiFiExplorer, beside the TA_* enums and exceptions in src/wyDay/TurboActivate.
namespace wyDay.TurboActivate
{
    /// <summary>
    /// The licence client the program asks about its key and activation. Every answer is a refusal,
    /// given in the form the callers already handle: a false result, NotGenuine, or a
    /// TurboActivateException.
    /// </summary>
    public class TurboActivate
    {
        /// <summary>
        /// No key passes the check, so none is saved.
        /// </summary>
        public bool CheckAndSavePKey(string productKey, TA_Flags flags)
        {
            return false;
        }

        /// <summary>
        /// Activation needs a saved, valid key, and no key is ever saved.
        /// </summary>
        public void Activate()
        {
            throw new TurboActivateException("The product key is invalid or there's no product key.");
        }

        /// <summary>
        /// Nothing is ever activated, so there is nothing to deactivate.
        /// </summary>
        public void Deactivate()
        {
            throw new NotActivatedException();
        }

        public bool IsActivated()
        {
            return false;
        }

        public IsGenuineResult IsGenuineEx()
        {
            return IsGenuineResult.NotGenuine;
        }
    }
}
