#pragma warning disable 1591

namespace QuaneniaSoftware.UI.Avalonia.Themes
{
    using global::Avalonia;
    using global::Avalonia.Controls;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Controls.Shapes;
    using global::Avalonia.Controls.Presenters;
    using global::Avalonia.Data;
    using QuaneniaSoftware.UI.Avalonia.Themes.Generation;
    using QuaneniaSoftware.UI.Avalonia.Utility;
    using QuaneniaSoftware.UI.Avalonia.Controls;
    using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
    
    internal class FundamentalsThemeResourceDictionary : ControlThemeResourceDictionaryBase
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FundamentalsThemeResourceDictionary"/> class.
        /// </summary>
        /// <param name="owner">
        ///  The owner instance.
        /// </param>
        public FundamentalsThemeResourceDictionary(ModernTheme owner)
            : base()
        {
            Initialize(owner);
        }

        #endregion

        #region Private Methods

        private void Initialize(ModernTheme owner)
        {
            var themeDefinition = owner.Definition ?? new ThemeDefinition();
            
            AddControlTheme(owner, typeof(Badge)
                ,themeDefinition.BadgeAppearanceKind switch
                {
                    BadgeAppearanceKind.Secondary => ControlThemeKind.BadgeSecondary,
                    BadgeAppearanceKind.Primary => ControlThemeKind.BadgePrimary,
                    _ => ControlThemeKind.BadgeDefault,
                }
            );
            AddControlTheme(owner, typeof(Card)
                ,themeDefinition.CardAppearanceKind switch
                {
                    CardAppearanceKind.Raised => ControlThemeKind.CardRaised,
                    CardAppearanceKind.Flat => ControlThemeKind.CardFlat,
                    CardAppearanceKind.InsetWell => ControlThemeKind.CardInsetWell,
                    _ => ControlThemeKind.CardOutlined,
                }
            );
            AddControlTheme(owner, typeof(RangeSlider)
                , themeDefinition.SliderAppearanceKind == SwitchAppearanceKind.Standard
                    ? ControlThemeKind.RangeSliderStandard
                    : ControlThemeKind.RangeSliderFlyout
            );
            AddControlTheme(owner, typeof(RangeSliderMark)
                , themeDefinition.SliderAppearanceKind == SwitchAppearanceKind.Standard
                    ? ControlThemeKind.RangeSliderMarkStandard
                    : ControlThemeKind.RangeSliderMarkFlyout
            );
            AddControlTheme(owner, typeof(RangeSliderThumb)
                , themeDefinition.SliderAppearanceKind == SwitchAppearanceKind.Standard
                    ? ControlThemeKind.RangeSliderThumbStandard
                    : ControlThemeKind.RangeSliderThumbFlyout
            );
            AddControlTheme(owner, typeof(SegmentedBar)
                ,themeDefinition.SegmentedBarAppearanceKind switch
                {
                    SegmentedBarAppearanceKind.Pill => ControlThemeKind.SegmentedBarPill,
                    SegmentedBarAppearanceKind.Flat => ControlThemeKind.SegmentedBarFlat,
                    SegmentedBarAppearanceKind.Outline => ControlThemeKind.SegmentedBarOutline,
                    SegmentedBarAppearanceKind.Underline => ControlThemeKind.SegmentedBarUnderline,
                    _ => ControlThemeKind.SegmentedBarDefault,
                }
            );
            AddControlTheme(owner, typeof(SettingsCard), ControlThemeKind.SettingsCard);
        }
        
        #endregion
    }
}

#pragma warning restore 1591
