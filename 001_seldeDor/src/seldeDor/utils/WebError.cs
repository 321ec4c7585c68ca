/*
 * Web failure kinds; 0 has no name, so default(WebError) matches neither member.
 */
namespace seldeDor.utils
{
    public enum WebError
    { 
        Unknown = -1,
        NoConnection = 1,
    }
}
