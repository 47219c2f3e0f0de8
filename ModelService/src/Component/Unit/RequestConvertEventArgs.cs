/*
 * Event data carrying the IUnitRequestConvert object that asks for a conversion and the name of
 * its property involved.
 */
using System;

namespace ModelService.Component.Unit
{
    public class RequestConvertEventArgs : EventArgs
    {
        public RequestConvertEventArgs(IUnitRequestConvert source,string propertyName)
        {
            this.Source = source;
            this.SourcePropertyName = propertyName;
        }
        public IUnitRequestConvert Source { get; }
        public string SourcePropertyName { get; }
    }
}
