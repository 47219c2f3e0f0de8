/*
 * Base class for models that raise PropertyChanged and keep validation errors per property for
 * INotifyDataErrorInfo. Subclasses assign fields through Set and call ValidateProperty, which runs
 * a validator and stores or clears its result in errorMap. Each stored error and each clear raises
 * ErrorsChanged, followed by PropertyChanged for HasErrors. errorMap is rebuilt empty after
 * data-contract deserialization, because the deserializer runs no field initializers.
 */
namespace SyneRia.ComponentModel
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;

    [DataContract]
    public class ValidatableBase<T> : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        public event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        protected bool Set<TV>(ref TV field, TV newValue, [CallerMemberName] string propertyName = null)
        {
            // Uses the default equality comparer of TV, so an equal value returns false and raises
            // nothing. The property name comes from the calling member.
            if (EqualityComparer<TV>.Default.Equals(field, newValue)) { return false; }
            field = newValue;
            this.RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the change of the property that the expression names, such as () => Value.
        /// </summary>
        protected void RaisePropertyChanged<TP>(System.Linq.Expressions.Expression<System.Func<TP>> property)
        {
            // The body must be a member access; for () => a.B.C it yields "C", and any other
            // expression shape makes the cast throw.
            this.RaisePropertyChanged(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Counts properties that have errors, not individual errors.
        /// </summary>
        public int ErrorCount { get { return errorMap.Count(); } }

        /// <summary>
        /// The validator produces a candidate error and the predicate decides whether it counts.
        /// For example, with r =&gt; r != null, any non-null message is stored and a null clears
        /// the property.
        /// </summary>
        protected void ValidateProperty(string propertyName, System.Func<T> validator, System.Func<T, bool> predicate)
        {
            var result = validator();
            if (predicate(result))
            {
                this.AddError(propertyName, result);
            }
            else
            {
                this.RemoveError(propertyName);
            }
        }

        void AddError(string propertyName, T error)
        {
            if (!this.errorMap.ContainsKey(propertyName))
            {
                this.errorMap[propertyName] = new List<T>();
            }
            // An error already in the list is not added twice and raises no event.
            if (!this.errorMap[propertyName].Contains(error))
            {
                this.errorMap[propertyName].Add(error);
                this.OnErrorsChanged(propertyName);
            }
        }

        void RemoveError(string propertyName)
        {
            if (errorMap.ContainsKey(propertyName))
            {
                errorMap.Remove(propertyName);
            }
            // ErrorsChanged fires even when the property had no errors to remove.
            this.OnErrorsChanged(propertyName);
        }

        void OnErrorsChanged(string propertyName)
        {
            if (this.ErrorsChanged != null)
            {
                this.ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
            // HasErrors is computed and has no setter, so its change is announced here by name.
            this.RaisePropertyChanged("HasErrors");
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name, or a property with no errors, gives null rather than an empty
            // list.
            if (string.IsNullOrEmpty(propertyName) || !errorMap.ContainsKey(propertyName))
            {
                return null;
            }
            return this.errorMap[propertyName];
        }

        public bool HasErrors { get { return errorMap?.Count > 0; } }

        Dictionary<string, List<T>> errorMap = new Dictionary<string, List<T>>();

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            errorMap = new Dictionary<string, List<T>>();
        }
    }
}
