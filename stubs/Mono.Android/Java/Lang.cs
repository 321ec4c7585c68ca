// Stand-in for Mono.Android's Java.Lang: the Java peer base class. No Java VM runs here.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
