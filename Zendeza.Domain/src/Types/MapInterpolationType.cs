/*
 * Map interpolation methods; Knn is zero, so it is the default.
 */
namespace Zendeza.Domain.Types
{
    public enum MapInterpolationType
    {
        Knn,
        PlanarSpline,
        SphericalSpline,
    }
}
