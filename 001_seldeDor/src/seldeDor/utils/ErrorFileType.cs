/*
 * Three logger kinds; errorLogger, as value 0, is the default.
 */
namespace seldeDor.utils
{
    public enum ErrorFileType
    { 
        errorLogger,
        timeLogger,
        webLogger
    }
}
