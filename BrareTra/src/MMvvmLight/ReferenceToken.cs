/*
 * Equals another token only when both wrap the very same object reference, and takes its hash from
 * that object, so equal tokens always hash alike.
 */
namespace BrareTra.MMvvmLight
{
    public sealed class ReferenceToken
    {
        private object _target;

        public ReferenceToken(object target)
        {
            _target = target;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var token = obj as ReferenceToken;
            if (token == null)
            {
                return false;
            }
            return _target == token._target;
        }

        public override int GetHashCode()
            => _target.GetHashCode();
    }
}
