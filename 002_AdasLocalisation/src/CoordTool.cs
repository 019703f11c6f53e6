/*
 * Converts latitude and longitude to planar metres with a Mercator projection scaled by the cosine
 * of an origin latitude, and converts back. Each Init overload stores an origin point and a scene
 * point, then InitSet derives the scale from the origin latitude and projects both points. CalcX
 * and CalcY project a position and subtract the scene point's projection, so the scene point
 * becomes (0, 0). CalcLat and CalcLon add that offset back and invert. The scale and offsets must
 * be set before any Calc call, which the constructor does through Init().
 */
using System;

namespace Adas.Localisation
{
    /// <summary>
    /// 坐标换算工具类
    /// </summary>
    public class CoordTool
    {
        /// <summary>
        /// Projected position of the origin point, filled by InitSet.
        /// </summary>
        public double originX;
        public double originY;
        public double originLat;
        public double originLon;

        /// <summary>
        /// Projected position of the scene point. CalcX and CalcY subtract it, and CalcLon and
        /// CalcLat add it back.
        /// </summary>
        public double senceX;
        public double senceY;
        public double senceLat;
        public double senceLon;

        /// <summary>
        /// Cosine of the origin latitude, set by InitSet. Every projection and inverse multiplies
        /// or divides by it, so changing the origin changes the metre scale of all later results.
        /// At latitude 60, scale is 0.5.
        /// </summary>
        protected double scale;

        /// <summary>
        /// Preset reference points read by the Init overloads. Each field is readonly, but the
        /// Location it holds has public writable fields.
        /// </summary>
        public readonly Location originMapMaking = new Location() { lat = 30.644741, lon = 114.1975978 };   //content/map_making_area/wuhan.map　武汉地图制作场地
        public readonly Location originWuhan = new Location() { lat = 30.45814058804, lon = 114.31801222674 };  //content/map/wuhan.map 武汉地图
        public readonly Location originShanghai = new Location() { lat = 31.281675599, lon = 121.16317409 };   //content/map/shanghai.map 上海地图
        public readonly Location originBeijing = new Location() { lat = 39.7409469, lon = 116.6545923 };   //content/map/beijing.map 北京地图
        public readonly Location originShenzhen = new Location() { lat = 39.7409469, lon = 116.6545923 };   //content/map/shenzhen.map 深圳地图
        public readonly Location originLonglingshan = new Location() { lat = 30.43076388973, lon = 114.0931689475 };  //content/map/longlingshan.map 龙灵山地图

        /// <summary>
        /// Equatorial Earth radius in metres, used by all four projection functions.
        /// </summary>
        protected double earthRadius = 6378137.0;

        public CoordTool()
        {
            // A new instance therefore already converts relative to originWuhan.
            Init();
        }

        /// <summary>
        /// 采用WuHan地图作为原点.
        /// </summary>
        public void Init()
        {
            // Origin and scene are the same point, so both the scale and the planar zero come from
            // originWuhan.
            originLat = originWuhan.lat;
            originLon = originWuhan.lon;
            senceLat = originWuhan.lat;
            senceLon = originWuhan.lon;
            InitSet();
        }

        public void Init(WorkType type)
        {
            // Default and MapMaking use one point as both origin and scene. LongLingShan takes the
            // scale from the originWuhan latitude but puts the zero at originLonglingshan. Any
            // other value leaves every field as it was.
            switch (type)
            {
                case WorkType.Default:
                    originLat = originWuhan.lat;    //武汉
                    originLon = originWuhan.lon;
                    senceLat = originWuhan.lat;
                    senceLon = originWuhan.lon;
                    InitSet();
                    break;
                case WorkType.MapMaking:
                    originLat = originMapMaking.lat;
                    originLon = originMapMaking.lon;
                    senceLat = originMapMaking.lat;
                    senceLon = originMapMaking.lon;
                    InitSet();
                    break;
                case WorkType.LongLingShan:
                    originLat = originWuhan.lat;    //武汉
                    originLon = originWuhan.lon;
                    senceLat = originLonglingshan.lat;  //龙灵山
                    senceLon = originLonglingshan.lon;
                    InitSet();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 用于地图制作
        /// </summary>
        /// <param name="o_lat">原点纬度</param>
        /// <param name="o_lon">原点经度</param>
        public void Init(double o_lat, double o_lon)
        {
            // The given point serves as both origin and scene, so it maps to (0, 0) at its own
            // latitude's scale.
            originLat = o_lat;
            originLon = o_lon;
            senceLat = o_lat;
            senceLon = o_lon;
            InitSet();
        }

        protected void InitSet()
        {
            // scale has to be set first, because lon2x and lat2y read it.
            scale = lat_to_scale(originLat);
            originX = lon2x(originLon);
            originY = lat2y(originLat);
            senceX = lon2x(senceLon);
            senceY = lat2y(senceLat);
        }
        /// <summary>
        /// 用于地图制作时转换坐标.墨卡托坐标系.
        /// </summary>
        /// <param name="o_lat">原点纬度</param>
        /// <param name="o_lon">原点经度</param>
        public void Init(double o_lat, double o_lon, double m_lat, double m_lon)
        {
            // The scale comes from o_lat, while the planar zero is placed at (m_lat, m_lon).
            originLat = o_lat;
            originLon = o_lon;
            senceLat = m_lat;
            senceLon = m_lon;
            InitSet();
        }

        protected double lat_to_scale(double alat)
        {
            return Math.Cos(alat * Math.PI / 180.0);
        }

        protected double y2lat(double aY)
        {
            // Inverse of lat2y for the same scale. A y of 0 gives atan(1) = π/4; times 360/π that
            // is 90, and minus 90 gives latitude 0.
            return Math.Atan(Math.Exp(aY / scale / earthRadius)) * 360.0 / Math.PI - 90;
        }

        protected double lat2y(double aLat)
        {
            // Mercator northing ln(tan(45° + lat/2)), times scale and radius. Latitude 0 gives tan
            // 45° = 1, so y is 0; the tangent grows without bound toward ±90.
            return scale * earthRadius * Math.Log(Math.Tan((90 + aLat) * Math.PI / 360.0));
        }

        protected double x2lon(double aX)
        {
            // Inverse of lon2x for the same scale.
            return aX * 180.0 / scale / Math.PI / earthRadius;
        }

        protected double lon2x(double aLon)
        {
            // At scale 1, one degree is 6378137 × π / 180 ≈ 111319.5 m; at scale 0.5 it is about
            // 55659.7 m.
            return scale * aLon * Math.PI * earthRadius / 180.0;
        }

        /// <summary>
        /// 使用原点作为坐标系原点,计算X轴坐标.
        /// </summary>
        /// <param name="lon">经度</param>
        /// <returns></returns>
        public double CalcX(double lon)
        {
            // The result is metres east of the scene point, so a longitude equal to senceLon gives
            // 0.
            return lon2x(lon) - senceX;
        }

        /// <summary>
        /// 使用原点作为坐标系原点,计算Y轴坐标.
        /// </summary>
        /// <param name="lat">纬度</param>
        /// <returns></returns>
        public double CalcY(double lat)
        {
            return lat2y(lat) - senceY;
        }

        /// <summary>
        /// 通过平面坐标计算纬度
        /// </summary>
        /// <param name="y">Y</param>
        /// <returns></returns>
        public double CalcLat(double y)
        {
            // The scene offset is added back before inverting, so CalcLat(CalcY(lat)) returns lat
            // as long as no Init runs between the two calls.
            return y2lat(y + senceY);
        }

        /// <summary>
        /// 通过平面坐标计算经度
        /// </summary>
        /// <param name="x">X</param>
        /// <returns></returns>
        public double CalcLon(double x)
        {
            // Same round trip as CalcLat: CalcLon(CalcX(lon)) returns lon under an unchanged scale
            // and offset.
            return x2lon(x + senceX);
        }
    }
}
