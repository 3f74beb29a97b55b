// https://developer.apple.com/documentation/uikit/uiapplicationshortcuticon/uiapplicationshortcuticontype

public enum UIApplicationShortcutIconType
{
	/// <summary>
	/// Set to -1 so that the first icon below starts at 0.
	/// </summary>
	None = -1,
	/// <summary>
	/// This member is 0, and each later member counts up by one, ending with
	/// UIApplicationShortcutIconTypeUpdate at 28. List position therefore equals the numeric value.
	/// </summary>
	UIApplicationShortcutIconTypeCompose,
	UIApplicationShortcutIconTypePlay,
	UIApplicationShortcutIconTypePause,
	UIApplicationShortcutIconTypeAdd,
	UIApplicationShortcutIconTypeLocation,
	UIApplicationShortcutIconTypeSearch,
	UIApplicationShortcutIconTypeShare,
	UIApplicationShortcutIconTypeProhibit,
	UIApplicationShortcutIconTypeContact,
	UIApplicationShortcutIconTypeHome,
	UIApplicationShortcutIconTypeMarkLocation,
	UIApplicationShortcutIconTypeFavorite,
	UIApplicationShortcutIconTypeLove,
	UIApplicationShortcutIconTypeCloud,
	UIApplicationShortcutIconTypeInvitation,
	UIApplicationShortcutIconTypeConfirmation,
	UIApplicationShortcutIconTypeMail,
	UIApplicationShortcutIconTypeMessage,
	UIApplicationShortcutIconTypeDate,
	UIApplicationShortcutIconTypeTime,
	UIApplicationShortcutIconTypeCapturePhoto,
	UIApplicationShortcutIconTypeCaptureVideo,
	UIApplicationShortcutIconTypeTask,
	UIApplicationShortcutIconTypeTaskCompleted,
	UIApplicationShortcutIconTypeAlarm,
	UIApplicationShortcutIconTypeBookmark,
	UIApplicationShortcutIconTypeShuffle,
	UIApplicationShortcutIconTypeAudio,
	UIApplicationShortcutIconTypeUpdate
}
