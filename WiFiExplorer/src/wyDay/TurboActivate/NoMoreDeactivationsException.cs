namespace wyDay.TurboActivate
{
    /// <summary>
    /// Thrown when the key has no deactivations left; caught before TurboActivateException so its
    /// own message is shown.
    /// </summary>
    public class NoMoreDeactivationsException : TurboActivateException
    {
        public NoMoreDeactivationsException()
            : base("This product key has no deactivations left.")
        {

        }
    }
}
