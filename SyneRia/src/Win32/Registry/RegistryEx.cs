using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Security;

namespace SyneRia.Win32.Registry
{
    public class RegistryEx
    {
        /// <summary>レジストリの値を読み込みます。</summary>
        /// <returns>得られた値。</returns>
        public T GetValue<T>(string keyName, string valueName, T defaultValue)
        {
            // The cache is keyed by keyName, valueName and T. The first read of that combination
            // wins, and later calls with another default get that stored value.
            var cacheKey = keyName + "\0" + valueName + "\0" + typeof(T).AssemblyQualifiedName;
            if (!cacheValue.ContainsKey(cacheKey))
            {
                cacheValue.Add(cacheKey, GetValueOrDefaultValue<T>(keyName, valueName, defaultValue));
            }

            return (T)cacheValue[cacheKey];
        }

        private static T GetValueOrDefaultValue<T>(string keyName, string valueName, T defaultValue)
        {
            try
            {
                // Returns null when the key is missing, and defaultValue when only the value is
                // missing.
                var obj = Microsoft.Win32.Registry.GetValue(keyName, valueName, defaultValue);
                if (obj == null)
                {
                    return defaultValue;
                }

                // A stored value of another type throws InvalidCastException here, which is not
                // caught below.
                return (T)obj;
            }
            catch (Exception ex) when (ex is SecurityException || ex is IOException || ex is ArgumentException)
            {
                // 指定したキーへのアクセス許可がない場合。
                // 要求された登録操作がアクセス許可の欠如により失敗した場合。
                // path が存在しないか、32 ビット環境では存在しない 64 ビットのレジストリ キーを参照しています。

                return defaultValue;
            }
        }

        private Dictionary<string, object> cacheValue = new Dictionary<string, object>();
    }
}
