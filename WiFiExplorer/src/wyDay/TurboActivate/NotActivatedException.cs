/*
 * Activation error with a fixed message saying the product needs activating.
 */
namespace wyDay.TurboActivate
{
    public class NotActivatedException : TurboActivateException
    {
        public NotActivatedException()
            : base("The product needs to be activated.")
        {

        }
    }
}
