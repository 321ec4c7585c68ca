/*
 * Result data: an error slot plus three strings for intent type, message name and tag id.
 */
using seldeDor.ErrorManagment;

namespace seldeDor.DependencyServices
{

    public class NFCResult
    {


        public ZalnolixTemplate_Error Error { get; set; }
        public string IntentType { get; set; }
        public string IntentmsgName { get; set; }
        public string Tagid_string { get; set; }
    }
}
