/*
 * Turns a colour string from a bound result column into a SolidColorBrush for one-way bindings.
 * Null or empty text gives a default brush, whose colour is transparent. Any other text is parsed
 * by ColorConverter: "Red" or "#FF0000" both give a red brush, and text it cannot read throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Views.Result.View;

public class ResultColumnToColorConverter : IValueConverter
{
   #region Methods

   public object Convert(object value, Type targetType, object parameter,
                         CultureInfo culture) =>
      string.IsNullOrEmpty(value?.ToString())
         ? new SolidColorBrush()
         : new SolidColorBrush((Color)ColorConverter.ConvertFromString(value.ToString()));

   /// <summary>
   /// Conversion back is not possible, so bindings that use this converter must be one-way.
   /// </summary>
   public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
      throw new NotSupportedException();

   #endregion
}
