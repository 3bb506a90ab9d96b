/*
 * Declares two option sets, one for shadow style and one for edge color type; the enumerations
 * carry no behaviour of their own here.
 */
namespace System.Drawing.PieChart {
    #region ENUMERATIONS

    public enum ShadowStyle {
        NoShadow,
        UniformShadow,
        GradualShadow
    }

    public enum EdgeColorType {
        NoEdge,
        SystemColor,
        SurfaceColor,
        DarkerThanSurface,
        DarkerDarkerThanSurface,
        LighterThanSurface,
        LighterLighterThanSurface,
        Contrast,
        EnhancedContrast,
        FullContrast
    }
    #endregion
}
