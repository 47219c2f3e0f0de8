/*
 * Identifies a vendor by ID and Name and carries its name text in three languages, which are
 * exposed only through CreateLanguageResource and equality. As a struct it is copied by value, and
 * default(VendorInfo) has ID 0 and null strings.
 */
namespace ModelService.Component.MModel
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract( Namespace = "" )]
    public struct VendorInfo
    {
        #region Public Constructors

        public VendorInfo( int id, string name, string english, string japanese, string chinese )
        {
            ID = id;
            Name = name;
            English = english;
            Japanese = japanese;
            Chinese = chinese;
        }

        #endregion Public Constructors

        #region Public Properties

        [DataMember( Order = 1 )]
        public int ID { get; private set; }

        [DataMember( Order = 2 )]
        public string Name { get; private set; }

        /// <summary>
        /// Private yet marked DataMember, so the serializer still writes and reads the three
        /// language strings.
        /// </summary>
        [DataMember( Order = 3 )]
        private string English { get; set; }

        [DataMember( Order = 4 )]
        private string Japanese { get; set; }

        [DataMember( Order = 5 )]
        private string Chinese { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override int GetHashCode()
        {
            // A null Name, for example on default(VendorInfo), contributes zero. Only ID and Name
            // are hashed, which stays consistent with Equals.
            return ID ^ ( Name == null ? 0 : Name.GetHashCode() );
        }

        /// <summary>
        /// A null argument or an object of any other type returns false; a boxed VendorInfo is
        /// unboxed and compared field by field.
        /// </summary>
        public override bool Equals( object obj )
        {
            if ( obj is VendorInfo )
            {
                var vendorInfo = (VendorInfo)obj;
                return Equals( vendorInfo );
            }
            return false;
        }

        public bool Equals( VendorInfo other )
        {
            // All five fields must match, so two vendors with the same ID and Name but different
            // translations are unequal, yet they share a hash code.
            return ID == other.ID
                && Name == other.Name
                && English == other.English
                && Japanese == other.Japanese
                && Chinese == other.Chinese;
        }

        /// <summary>
        /// Yields three fixed entries in the order en-US, ja-JP, zh-CN, each using Name as the
        /// resource key; a null translation is passed through as null text.
        /// </summary>
        public IEnumerable<KeyValuePair<string, KeyValuePair<string, string>>> CreateLanguageResource()
        {
            // カルチャ名 - リソース名（＝品名）- テキスト（＝品名のカルチャ別文字列）
            return new[]
            {
               new KeyValuePair<string, KeyValuePair<string, string>>( "en-US", new KeyValuePair<string, string>( Name, English ) ),
               new KeyValuePair<string, KeyValuePair<string, string>>( "ja-JP", new KeyValuePair<string, string>( Name, Japanese ) ),
               new KeyValuePair<string, KeyValuePair<string, string>>( "zh-CN", new KeyValuePair<string, string>( Name, Chinese ) )
            };
        }

        /// <summary>
        /// Both operators delegate to Equals(VendorInfo), so == and Equals always agree.
        /// </summary>
        public static bool operator ==( VendorInfo left, VendorInfo right )
        {
            return left.Equals( right );
        }

        public static bool operator !=( VendorInfo left, VendorInfo right )
        {
            return !left.Equals( right );
        }

        #endregion Public Methods
    }
}
