/*
 * Activation error with a fixed message saying the trial extension has expired.
 */
namespace wyDay.TurboActivate
{
    public class TrialExtExpiredException : TurboActivateException
    {
        public TrialExtExpiredException()
            : base("The trial extension has expired.")
        {

        }
    }
}
