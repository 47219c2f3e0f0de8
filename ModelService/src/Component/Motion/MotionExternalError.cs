/*
 * Pairs an external error type with an option string and turns it into a warning message. The
 * message key is "MSG_" followed by the error type's enum name; for ErrorMechanismRange and
 * ErrorMotorUnit the translated option is added as an argument, while any other type yields an
 * empty key.
 */
using SyneRia.CustomAttribute;
using SyneRia.Extensions;
using BrareTraService.Localization;

namespace ModelService.Component.Motion
{
	public class MotionExternalError
	{
		public MotionExternalError(MotionExternalErrorType errorType, string messageOption)
		{
			ErrorType = errorType;
			MessageOption = messageOption;
		}

		public MotionExternalErrorType ErrorType { get; }
		public string MessageOption { get; }
	}

	public static class MotionExternalErrorHelper
	{
		public static BrareTra.Input.IErrorMessage ToMessage(this MotionExternalError self)
		{
			return new BrareTra.Input.ErrorMessage(
				BrareTra.Input.ErrorMessageIcon.Warning,
				self.GetMessageKey()
			);
		}

		private static string GetMessageKey(this MotionExternalError self)
		{
			// The key is built before the switch, so both handled cases share the same prefix
			// rule.
			var messageKey = "MSG_" + self.ErrorType.GetEnumName();
			switch (self.ErrorType)
			{
				case MotionExternalErrorType.ErrorMechanismRange:
					return BrareTraService.Localization.TranslateKeyFormter.ConvertArgumentFormat(
					messageKey.ToTransOption(),
					new string[] { self.MessageOption.ToTransOption() }
					);

				case MotionExternalErrorType.ErrorMotorUnit:
					return BrareTraService.Localization.TranslateKeyFormter.ConvertArgumentFormat(
					messageKey.ToTransOption(),
					new string[] { self.MessageOption.ToTransOption() }
					);

			}

			// Error types without a case here give an empty message key.
			return string.Empty;
		}

	}
}
