/*
 * Matches the vehicle position to a stored track and derives the targets to follow: the matched
 * point, an aim point ahead or behind, two farther points and a speed target. Tracks go into two
 * PathPoints buffers. Each PathFresh flips mapSwitcher, fills the buffer it now selects and leaves
 * the other as it was. Index helpers step from the active buffer's matched index by aimStep,
 * wrapping on a loop and clamping otherwise. FreshMatch must run before FreshAim, and FreshMatch
 * caps speed with whatever SpeedLimit the last CalcSpeedLimit left.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using obu_lcm;
using Adas.Map;
using Adas.Vehicle;
using Utility.Math;

namespace Adas.Localisation
{
    public class PathMatcher
    {

        /// <summary>
        /// Set by FreshMatch from the track points and capped at SpeedLimit.
        /// </summary>
        public double SpeedTarget;
        /// <summary>
        /// Base speed that CalcSpeedLimit lowers as the wheel angle grows.
        /// </summary>
        public double SpeedFull = 50;

        //当前的档位
        public int currentGear = 0;

        /// <summary>
        /// Cap applied in FreshMatch. It stays 0 until CalcSpeedLimit sets it, so a positive
        /// SpeedTarget is cut to 0 before then.
        /// </summary>
        public double SpeedLimit;

        /// <summary>
        /// True for a looped track. Indices then wrap past the end instead of clamping, and Aimable
        /// is always true.
        /// </summary>
        public bool circleLine = false;

        /// <summary>
        /// Distance in points from the matched point to the aim point. PathFresh resets it, and
        /// FreshMatch replaces it with half the track length on an open track.
        /// </summary>
        public int aimStep = 20;

        //匹配点
        public Location currentLocation;
        /// <summary>
        /// Copy of the matched track point's x, y and heading.
        /// </summary>
        public Location matchLocation;

        /// <summary>
        /// Point aimStep ahead when going forward, or aimStep behind when reversing.
        /// </summary>
        public Location aimLocation;
        /// <summary>
        /// Points 3 and 4 times aimStep ahead, filled by FreshAim. t1Location's yaw is afterwards
        /// replaced with a computed angle.
        /// </summary>
        public Location t1Location;
        public Location t2Location;

        private enum PathSwitcher
        {
            A,
            B
        }
        public PathPoints pathA;
        public PathPoints pathB;
        /// <summary>
        /// Starts at B, so the first PathFresh fills pathA and makes it active.
        /// </summary>
        PathSwitcher mapSwitcher = PathSwitcher.B;

        /// <summary>
        /// Built with its default Init, so ins_info positions are converted relative to
        /// originWuhan.
        /// </summary>
        CoordTool locationTransfer;

        public bool bForward
        {
            get
            {
                // Every gear except GearType.R counts as forward, including the initial 0.
                return currentGear != (int)GearType.R;
            }
        }

        public bool Available
        {
            get
            {
                // Needs strictly more points than aimStep. For example, 100 points with aimStep
                // 100 is not available.
                return GetLength() > aimStep;
            }
        }
        /// <summary>
        /// 如果道路环路,可以直接返回为真.
        /// </summary>
        public bool Aimable
        {
            get
            {
                // On an open track, GetAimIndex clamps to the last point once index + aimStep
                // reaches the end, and that clamp makes this false. Example: 300 points, index
                // 250, aimStep 100 gives 350, clamped to 299, so not aimable.
                if (!circleLine)
                {
                    if (GetIndex() + aimStep != GetAimIndex())
                        return false;
                }
                return true;
            }
        }

        public PathMatcher()
        {
            // Every Location is created up front because FreshMatch and FreshAim write into their
            // fields rather than replacing the objects.
            pathA = new PathPoints();
            pathB = new PathPoints();

            locationTransfer = new CoordTool();

            currentLocation = new Location();
            matchLocation = new Location();
            aimLocation = new Location();
            t1Location = new Location();
            t2Location = new Location();

            currentGear = 0;
        }

        /// <summary>
        /// boost层地图更新.行驶过程中调用.
        /// </summary>
        /// <param name="mt_Info_Report"></param>
        public void PathFresh(mt_info_report mt_Info_Report)
        {
            // A reported track is open. aimStep 100 holds only until FreshMatch sets it to half
            // the track length.
            circleLine = false;
            aimStep = 100;
            switch (mapSwitcher)
            {
                case PathSwitcher.A:
                    // The switch flips first, so the buffer that gets filled is the one that
                    // becomes active.
                    mapSwitcher = PathSwitcher.B;
                    pathB.Init();
                    // Copies num_of_points entries from points, adding them without any coordinate
                    // conversion.
                    for (int i = 0; i < mt_Info_Report.num_of_points; i++)
                    {
                        pathB.point.Add(mt_Info_Report.points[i]);
                    }
                    break;
                case PathSwitcher.B:
                    mapSwitcher = PathSwitcher.A;
                    pathA.Init();
                    for (int i = 0; i < mt_Info_Report.num_of_points; i++)
                    {
                        pathA.point.Add(mt_Info_Report.points[i]);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// boost层地图更新.初始化时调用.
        /// </summary>
        /// <param name="path"></param>
        public void PathFresh(List<ins_info> path)
        {
            // A list of ins_info is treated as a loop with a short aimStep of 5.
            circleLine = true;
            aimStep = 5;
            switch (mapSwitcher)
            {
                case PathSwitcher.A:
                    mapSwitcher = PathSwitcher.B;
                    pathB.Init();
                    for (int i = 0; i < path.Count; i++)
                    {
                        nav_points tmpPoint = new nav_points();
                        // Latitude and longitude become metres through locationTransfer, so these
                        // points share the frame that FreshMatch(ins_info) uses.
                        tmpPoint.p_x = locationTransfer.CalcX(path[i].lon);
                        tmpPoint.p_y = locationTransfer.CalcY(path[i].lat);
                        tmpPoint.p_h = path[i].heading;
                        // Every converted point gets gear D and speed 60. A positive p_v means
                        // FreshMatch always takes the aim point's speed here.
                        tmpPoint.p_g = (byte)GearType.D;
                        tmpPoint.p_v = 60;
                        pathB.point.Add(tmpPoint);
                    }
                    break;
                case PathSwitcher.B:
                    mapSwitcher = PathSwitcher.A;
                    pathA.Init();
                    for (int i = 0; i < path.Count; i++)
                    {
                        nav_points tmpPoint = new nav_points();
                        tmpPoint.p_x = locationTransfer.CalcX(path[i].lon);
                        tmpPoint.p_y = locationTransfer.CalcY(path[i].lat);
                        tmpPoint.p_h = path[i].heading;
                        tmpPoint.p_g = (byte)GearType.D;
                        tmpPoint.p_v = 60;
                        pathA.point.Add(tmpPoint);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 读取本地地图文件作为轨迹.
        /// </summary>
        public void ReadMap()
        {
            // The file's listPath goes through the ins_info overload, so the loaded track becomes
            // a loop with aimStep 5.
            BaseMap map = new BaseMap();
            map.ReadFile();

            circleLine = true;
            PathFresh(map.listPath);
        }

        public PathPoints GetPath()
        {
            switch (mapSwitcher)
            {
                case PathSwitcher.A:
                    return pathA;
                case PathSwitcher.B:
                    return pathB;
                default:
                    return null;
            }
        }

        #region 坐标搜寻

        /// <summary>
        /// 获取当前目标点在轨迹集合中的位置, 相当于里程数.
        /// </summary>
        /// <returns></returns>
        public int GetIndex()
        {
            // Returns the active buffer's matched index, which is -1 after a match against an
            // empty track.
            switch (mapSwitcher)
            {
                case PathSwitcher.A:
                    return pathA.index;
                case PathSwitcher.B:
                    return pathB.index;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// 倒车用.用于小车倒车.
        /// </summary>
        /// <returns></returns>
        public int GetBackIndex()
        {
            // Example: a loop of 200 points with index 3 and aimStep 5 gives -2, which wraps to
            // 198. An open track gives 0 instead.
            int res = GetIndex() - aimStep;
            switch (mapSwitcher)
            {
                case PathSwitcher.A:
                    if (res < 0)
                    {
                        if (circleLine)
                        {
                            res += pathA.point.Count;
                        }
                        else
                        {
                            res = 0;
                        }
                    }
                    return res;
                case PathSwitcher.B:
                    if (res < 0)
                    {
                        if (circleLine)
                        {
                            res += pathB.point.Count;
                        }
                        else
                        {
                            res = 0;
                        }
                    }
                    return res;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// 获取准目标点在轨迹集合中的位置, 相当于里程数.
        /// </summary>
        /// <returns></returns>
        public int GetAimIndex()
        {
            // Wraps by one track length only. Example: a loop of 200 points with index 198 and
            // aimStep 5 gives 203, which wraps to 3. An open track gives 199.
            int res = GetIndex() + aimStep;
            switch (mapSwitcher)
            {
                case PathSwitcher.A:
                    if (res >= pathA.point.Count)
                    {
                        if (circleLine)
                        {
                            res -= pathA.point.Count;
                        }
                        else
                        {
                            res = pathA.point.Count - 1;
                        }
                    }
                    return res;
                case PathSwitcher.B:
                    if (res >= pathB.point.Count)
                    {
                        if (circleLine)
                        {
                            res -= pathB.point.Count;
                        }
                        else
                        {
                            res = pathB.point.Count - 1;
                        }
                    }
                    return res;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// 获取目标点前方3倍阈值的角度
        /// </summary>
        /// <returns></returns>
        public int GetAim1Index()
        {
            // The offset is three times aimStep, so on short loops it can pass the end more than
            // once; the remainder keeps it on the loop.
            int res = GetIndex() + aimStep * 3;
            switch (mapSwitcher)
            {
                case PathSwitcher.A:
                    if (res >= pathA.point.Count)
                    {
                        if (circleLine)
                        {
                            res %= pathA.point.Count;
                        }
                        else
                        {
                            res = pathA.point.Count - 1;
                        }
                    }
                    return res;
                case PathSwitcher.B:
                    if (res >= pathB.point.Count)
                    {
                        if (circleLine)
                        {
                            res %= pathB.point.Count;
                        }
                        else
                        {
                            res = pathB.point.Count - 1;
                        }
                    }
                    return res;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// 获取目标点前方4倍阈值的角度
        /// </summary>
        /// <returns></returns>
        public int GetAim2Index()
        {
            // Example: a loop of 12 points with index 10 and aimStep 5 gives 30, and 30 % 12 is 6.
            // An open track clamps to 11.
            int res = GetIndex() + aimStep * 4;
            switch (mapSwitcher)
            {
                case PathSwitcher.A:
                    if (res >= pathA.point.Count)
                    {
                        if (circleLine)
                        {
                            res %= pathA.point.Count;
                        }
                        else
                        {
                            res = pathA.point.Count - 1;
                        }
                    }
                    return res;
                case PathSwitcher.B:
                    if (res >= pathB.point.Count)
                    {
                        if (circleLine)
                        {
                            res %= pathB.point.Count;
                        }
                        else
                        {
                            res = pathB.point.Count - 1;
                        }
                    }
                    return res;
                default:
                    return -1;

            }
        }

        /// <summary>
        /// 获取当前轨迹的长度.
        /// </summary>
        /// <returns></returns>
        public int GetLength()
        {
            switch (mapSwitcher)
            {
                case PathSwitcher.A:
                    return pathA.point.Count;
                case PathSwitcher.B:
                    return pathB.point.Count;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 获取绑定点,也就是匹配点
        /// </summary>
        /// <returns></returns>
        public nav_points GetPoint()
        {
            // An empty track yields a new default nav_points instead of indexing into the list.
            if (GetPath().point.Count <= 0)
                return new nav_points();
            return GetPath().point[GetIndex()];
        }

        /// <summary>
        /// 获取准目标绑定点
        /// </summary>
        /// <returns></returns>
        public nav_points GetAimPoint()
        {
            int index = GetAimIndex();
            // A result of -1 yields a new default nav_points instead of indexing into the list.
            if (index == -1)
                return new nav_points();
            return GetPath().point[index];
        }

        #endregion 坐标搜寻

        /// <summary>
        /// 匹配init层传入的坐标
        /// </summary>
        public void CalcMatch(double x, double y)
        {
            // Matching updates only the active buffer's index and lastPoint.
            switch (mapSwitcher)
            {
                case PathSwitcher.A:
                    pathA.CalcMatch(x, y);
                    break;
                case PathSwitcher.B:
                    pathB.CalcMatch(x, y);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 匹配init层传入的坐标
        /// </summary>
        public void CalcMatch(Location vehi)
        {
            CalcMatch(vehi.x, vehi.y);
        }

        /// <summary>
        /// 更新匹配点
        /// </summary>
        /// <param name="insInfo"></param>
        public void FreshMatch(ins_info insInfo)
        {
            // Latitude, longitude and heading are stored, then converted to planar x and y in the
            // track's frame before matching.
            currentLocation.lat = insInfo.lat;
            currentLocation.lon = insInfo.lon;
            currentLocation.yaw = insInfo.heading;
            currentLocation.x = locationTransfer.CalcX(currentLocation.lon);
            currentLocation.y = locationTransfer.CalcY(currentLocation.lat);
            FreshMatch();
        }

        /// <summary>
        /// 更新匹配点
        /// </summary>
        /// <param name="curLocation"></param>
        public void FreshMatch(Location curLocation)
        {
            // Only x, y and yaw are copied, so currentLocation keeps its previous lat and lon.
            currentLocation.x = curLocation.x;
            currentLocation.y = curLocation.y;
            currentLocation.yaw = curLocation.yaw;
            FreshMatch();
        }


        /// <summary>
        /// 更新匹配点
        /// </summary>
        public void FreshMatch()
        {
            // On an open track the aim point is half the track ahead, truncated: 301 points give
            // aimStep 150.
            if (!circleLine)
                aimStep = (int)(GetLength() * 0.5);
            CalcMatch(currentLocation);

            int index = GetIndex();
            // An empty track leaves index at -1, so every output keeps its previous value.
            if (index >= 0)
            {
                nav_points point = GetPath().point[index];
                // The gear comes from the matched point and decides below, through bForward,
                // whether the aim point lies ahead or behind.
                currentGear = point.p_g;
                nav_points aimPoint = GetPath().point[GetAimIndex()];

                matchLocation.x = point.p_x;
                matchLocation.y = point.p_y;
                matchLocation.yaw = point.p_h;

                // The aim point's speed is used when it is positive; otherwise the matched point's
                // speed is used. Either way it is then capped.
                SpeedTarget = aimPoint.p_v > 0 ? aimPoint.p_v : point.p_v;
                if (SpeedTarget > SpeedLimit)
                    SpeedTarget = SpeedLimit;

                if (bForward)
                {
                    int aimIndex = GetAimIndex();
                    aimLocation.x = GetPath().point[aimIndex].p_x;
                    aimLocation.y = GetPath().point[aimIndex].p_y;
                    aimLocation.yaw = GetPath().point[aimIndex].p_h;
                }
                else
                {
                    // Reversing aims aimStep points back along the track.
                    int aimIndex = GetBackIndex();
                    aimLocation.x = GetPath().point[aimIndex].p_x;
                    aimLocation.y = GetPath().point[aimIndex].p_y;
                    aimLocation.yaw = GetPath().point[aimIndex].p_h;
                }
            }

        }

        /// <summary>
        /// 更新前方目标点
        /// </summary>
        public void FreshAim()
        {
            // Runs only when the track has more points than aimStep; otherwise t1Location and
            // t2Location keep their old values.
            if (Available)
            {
                int index1 = GetAim1Index();
                int index2 = GetAim2Index();

                t1Location.x = GetPath().point[index1].p_x;
                t1Location.y = GetPath().point[index1].p_y;
                t1Location.yaw = GetPath().point[index1].p_h;

                t2Location.x = GetPath().point[index2].p_x;
                t2Location.y = GetPath().point[index2].p_y;
                t2Location.yaw = GetPath().point[index2].p_h;

                // t1Location's heading is replaced by MathTool.CallAngel on the positions of
                // aimLocation and t2Location, so FreshMatch must already have set aimLocation.
                t1Location.yaw = MathTool.CallAngel(aimLocation.x, aimLocation.y, t2Location.x, t2Location.y);

            }
        }

        /// <summary>
        /// 限速，在路径上出现一急弯就会减速！
        /// 2013/4/18 调用接口变化，之前是传入角度差！此处改为传入前轮转角！
        /// </summary>
        /// <param name="wheelAngle"></param>
        public void CalcSpeedLimit(double wheelAngle)
        {
            if (Available)
            {
                if (Aimable)
                {
                    double theta = 3;

                    double angleDelta = Math.Abs(wheelAngle);
                    double maxSpeed = 0;
                    if (bForward)
                    {
                       // Example with SpeedFull 50: a wheel angle of 3.6 gives 50 − 15 = 35, and
                       // an angle of 12 gives 0, raised to the floor of 10.
                       maxSpeed = SpeedFull - angleDelta / 3.6 * 5 * theta;
                        if (maxSpeed < 10)
                            maxSpeed = 10;
                    }
                    else
                    {
                        // Reverse loses speed twice as fast and stays within 5 to 20. With
                        // SpeedFull 50, angle 0 gives 50, cut to 20; angle 3.6 gives 20; angle 6
                        // gives 0, raised to 5.
                        maxSpeed = SpeedFull - angleDelta / 3.6 * 5 * theta * 2;
                        if (maxSpeed > 20)
                            maxSpeed = 20;
                        if (maxSpeed < 5)
                            maxSpeed = 5;
                    }

                    SpeedLimit = maxSpeed;
                }
                else
                {
                    // When the aim point is clamped at the end of an open track, the limit becomes
                    // 0, and FreshMatch applies it to SpeedTarget.
                    SpeedLimit = 0;
                }
            }
            else
            {
                // A track no longer than aimStep also yields a limit of 0.
                SpeedLimit = 0;
            }
        }

    }
}
