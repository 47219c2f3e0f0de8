/*
 * Stand-in for the native key library (Utility64.dll / Utility32.dll) that
 * SyneRia/src/IO/CryptHelper.cs loads. It returns a fixed AES key and IV of
 * its own, used to encode this program's own sample catalogue files. It is not
 * the maker's key and cannot read the maker's catalogue files.
 * Each function returns a pointer to 16 bytes that stay valid for the process.
 */

#ifdef _WIN32
#define UTILITY_EXPORT __declspec(dllexport)
#else
#define UTILITY_EXPORT __attribute__((visibility("default")))
#endif

static const unsigned char aes_key[16] = "StubUtilityKey16";
static const unsigned char aes_iv[16] = "StubUtilityIV-16";

UTILITY_EXPORT const unsigned char *GetAesKey(void)
{
    return aes_key;
}

UTILITY_EXPORT const unsigned char *GetAesIV(void)
{
    return aes_iv;
}
