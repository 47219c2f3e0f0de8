/*
 * Loads a 16-byte AES key and IV from a native export when CryptHelper is first initialized,
 * choosing the 64-bit or 32-bit library by process bitness. Each getter copies the bytes into a
 * private 16-byte array in NativeMethods and returns that same array, so the public fields
 * reference those buffers.
 */
using System;

namespace SyneRia.IO
{
    public static class CryptHelper
    {
        public static readonly byte[] AesIV = NativeMethods.GetAesIV();
        public static readonly byte[] AesKey = NativeMethods.GetAesKey();

        static class NativeMethods
        {
            [System.Runtime.InteropServices.DllImport("Utility64.dll", EntryPoint = "GetAesKey")]
            private static extern System.IntPtr GetAesKey64();

            [System.Runtime.InteropServices.DllImport("Utility32.dll", EntryPoint = "GetAesKey")]
            private static extern System.IntPtr GetAesKey32();

            [System.Runtime.InteropServices.DllImport("Utility64.dll", EntryPoint = "GetAesIV")]
            private static extern System.IntPtr GetAesIV64();

            [System.Runtime.InteropServices.DllImport("Utility32.dll", EntryPoint = "GetAesIV")]
            private static extern System.IntPtr GetAesIV32();

            public static byte[] GetAesKey()
            {
                System.IntPtr ptr;
                // Is64BitProcess picks the library that matches the process, since a DLL of the
                // other bitness cannot be loaded into it.
                if (System.Environment.Is64BitProcess)
                {
                    ptr = GetAesKey64();
                }
                else
                {
                    ptr = GetAesKey32();
                }

                // Copies exactly 16 bytes, so the native side must supply at least that many at
                // the returned pointer.
                System.Runtime.InteropServices.Marshal.Copy(ptr, AesKey, 0, 16);

                return AesKey;
            }

            public static byte[] GetAesIV()
            {
                //ポインタを作る
                System.IntPtr ptr;
                if (System.Environment.Is64BitProcess)
                {
                    ptr = GetAesIV64();
                }
                else
                {
                    ptr = GetAesIV32();
                }

                System.Runtime.InteropServices.Marshal.Copy(ptr, AesIV, 0, 16);

                return AesIV;
            }

            /// <summary>
            /// These are initialized when NativeMethods is first touched, so the buffers exist
            /// before GetAesKey or GetAesIV write into them.
            /// </summary>
            private static byte[] AesKey = new byte[16];
            private static byte[] AesIV = new byte[16];
        }
    }
}
