/*
 * Activation error with a fixed message saying the trial extension was already used.
 */
namespace wyDay.TurboActivate
{
    public class TrialExtUsedException : TurboActivateException
    {
        public TrialExtUsedException()
            : base("The trial extension has already been used.")
        {

        }
    }
}
