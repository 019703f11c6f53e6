/*
 * Choices for CoordTool.Init(WorkType), selecting which preset points set the scale and the planar
 * zero.
 */
namespace Adas.Localisation
{
    public enum WorkType
    {
        Default = 0,
        MapMaking = 1,
        LongLingShan = 2
    }
}
