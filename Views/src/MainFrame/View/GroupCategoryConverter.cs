using System;
using System.Globalization;
using System.Windows.Data;
using ModelService.Component.Project;

namespace Views.MainFrame.View
{
    /// <summary>
    /// メニューで選んだグループの種類を、グループ追加・変更コマンドが受け取る GroupCategory に変換します。
    /// The new group has no parent type and no axes yet.
    /// </summary>
    public class GroupCategoryConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is MultiAxisType type ? new GroupCategory(type, default(ParentType), 0) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
