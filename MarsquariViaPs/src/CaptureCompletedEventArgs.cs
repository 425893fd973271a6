/*
 * Carries a finished capture's file name and any exception; both are set once, in the constructor.
 */
using System;

namespace Mars.quariVia.Ps
{
	public class CaptureCompletedEventArgs : EventArgs
	{
	    public String FileName { get; private set; }
        public Exception Error { get; private set; }

	    public CaptureCompletedEventArgs(String fileName, Exception error)
	    {
            FileName = fileName;
	        Error = error;
	    }
	}
}
