/*
 * Starts a file or program with Process.Start. If the launch throws ObjectDisposedException,
 * Win32Exception, InvalidOperationException or FileNotFoundException, it calls the supplied
 * callback instead, and any other exception still propagates.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Security;
using System.IO;
using System;

namespace SyneRia.Diagnostics
{
    public static class ProcessEx
    {
        public static void Start(string fileName, Action exceptionAction)
        {
            try
            {
                Process.Start(fileName);
            }
            catch (Exception ex) when (ex is ObjectDisposedException
                                       || ex is Win32Exception
                                       || ex is InvalidOperationException
                                       || ex is FileNotFoundException)
            {
                // The callback gets no exception, so it cannot tell which failure happened.
                exceptionAction();
            }
        }
    }
}
