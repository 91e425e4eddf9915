/*
 * Seven distinct one-letter states held as const strings, so they compare by string value and can
 * serve as switch case labels.
 */
namespace DalbeBex.Webservice
{
    public static class OrderServerState
    {
        public const string STATE_CREATE_NOT_SEND = "C";
        public const string STATE_RECEIVED = "R";
        public const string STATE_WAITING_PAY = "P";
        public const string STATE_LICENSE_GENERATED = "G";
        public const string STATE_ERROR_PROCESSING = "X";
        public const string STATE_CANCELED = "A";
        public const string STATE_NOT_EXIST = "N";
    }
}
