/*
 * Pairs an error code with a message; ToString joins both with a space, for example "Timeout x".
 */
namespace seldeDor.ErrorManagment
{
    public class ZalnolixTemplate_Error
    {
        public ErrorCode ErrorCode { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return ErrorCode.ToString() + " " + Message;
        }
    }
}
