/*
 * Error categories for scans. Members take implicit values from 0, so UnknownError is also the
 * default value.
 */
namespace WiFiExplorer;

public enum ScanEngineError
{
	UnknownError,
	InvalidCredentialsError,
	InsufficientPermissionsError,
	ActiveModeNotAvailableError,
	HostResolutionError,
	InterfaceNotFoundError,
	InterfaceNotAvailableError,
	InterfaceTurnedOffError,
	UserCanceledError,
	PasswordExpiredError,
	InternalError
}
