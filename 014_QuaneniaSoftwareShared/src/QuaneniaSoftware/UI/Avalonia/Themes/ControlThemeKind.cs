namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Identifies a control theme; a <see cref="ModernTheme"/> holds its control themes under the member as key.
/// </summary>
public enum ControlThemeKind {
	BadgeDefault,
	BadgePrimary,
	BadgeSecondary,
	BarButton,
	BarButtonBase,
	BarGalleryItem,
	CardFlat,
	CardInsetWell,
	CardOutlined,
	CardRaised,
	RangeSliderFlyout,
	RangeSliderMarkFlyout,
	RangeSliderMarkStandard,
	RangeSliderStandard,
	RangeSliderThumbFlyout,
	RangeSliderThumbStandard,
	SegmentedBarDefault,
	SegmentedBarFlat,
	SegmentedBarOutline,
	SegmentedBarPill,
	SegmentedBarUnderline,
	SettingsCard,
}
