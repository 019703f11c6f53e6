using System;
using System.Collections.Generic;
using System.Linq;

using obu_lcm;
using Utility.Math;

namespace Adas.Localisation
{
    public class PathPoints
    {
        /// <summary>
        /// 索引值.指示当前匹配点所在的位置.
        /// </summary>
        public int index;

        /// <summary>
        /// 上一次的匹配点.
        /// </summary>
        public int lastPoint;

        /// <summary>
        /// 匹配过程中,允许出现的最小间距.大了,就有可能匹配到远离当前点的地方去.
        /// </summary>
        public double minErr;

        /// <summary>
        /// Half-width of the search window in points. Paths of up to 200 points are always searched
        /// whole.
        /// </summary>
        public int overSearch = 100;

        /// <summary>
        /// 轨迹,根据轨迹点去控制.
        /// </summary>
        public List<nav_points> point = new List<nav_points>();

        /// <summary>
        /// 获取轨迹的长度.
        /// </summary>
        public int Length
        {
            get
            {
                return point.Count;
            }
        }

        /// <summary>
        /// 获取匹配点
        /// </summary>
        /// <returns></returns>
        public nav_points CurrentPoint()
        {
            if (index < 0 || index >= point.Count)
                return null;
            return point[index];
        }
        /// <summary>
        /// 获取匹配点前方10米点
        /// </summary>
        /// <returns></returns>
        public nav_points ForwardPoint()
        {
            // Ten points ahead, clamped to the last point. This is a point count, not metres.
            int index = this.index + 10;
            if (point.Count == 0)
                return null;
            if (index >= point.Count)
                index = point.Count - 1;
            return point[index];
        }


        /// <summary>
        /// 初始化,主要用来更新路径.
        /// </summary>
        public void Init()
        {
            // After a refill, matching restarts from point 0 through lastPoint.
            index = 0;
            point.Clear();
        }

        /// <summary>
        /// 计算匹配点位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void CalcMatch(double x, double y)
        {
            // An empty path sets index to -1, which the callers check before indexing.
            if(Length > 0)
            {
                // Stores the previous match first, because the windowed search centres on it.
                lastPoint = index;
                index = GetBestIndex(x,y);
            }
            else
            {
                index =-1;
                lastPoint=-1;
            }
        }

        /// <summary>
        /// 智能匹配,最好,最快...
        /// </summary>
        /// <param name="cur_index"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private int GetBestIndex(int cur_index, int from, int to, double x, double y)
        {
            double minD = GetDistance(cur_index, x, y);
            for (int i = from; i < to; ++i)
            {
                double xD = point[i].p_x - x;
                double yD = point[i].p_y - y;
                double tmpD = MathTool.CalcDistance(xD, yD);
                if (tmpD < minD)
                {
                    minD = tmpD;
                    cur_index = i;
                }
            }
            return cur_index;
        }

        /// <summary>
        /// 智能匹配,最好,最快...
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="searchAll"></param>
        /// <returns></returns>
        private int GetBestIndex(double x, double y, bool searchAll = false)
        {
            int curPoint = lastPoint;
            int best = -1;
            //如果距离小于本路面长度的一定倍数, 就从进行全区间检测, 防止临近区间出现干扰偏差.
            if (Length <= overSearch * 2 | searchAll)
            {
                best = GetBestIndex(curPoint, 0, Length, x,y);
            }
            else
            {
                //区间搜索, 就是为了限制过大的波动, 以为地图中点与点之间的距离不会有太大的差别. 相当于限制最大速度为抹去.
                int from;
                int to;
                int from_2;
                int to_2;

                // The window runs from startPoint to endPoint, each overSearch points from the
                // last match.
                int startPoint = curPoint - overSearch;
                int endPoint = curPoint + overSearch;

                if (startPoint >= 0 && endPoint < Length)
                {
                    //前瞻的点, 是从当前到前后区间 
                    best = GetBestIndex(curPoint, startPoint, endPoint, x,y);
                }
                else
                {
                    // Near the start, the window wraps to the end of the list. With 1000 points
                    // and a last match of 30, it searches 0–129 and 930–999.
                    if (startPoint < 0 && endPoint < Length)
                    {
                        from = 0;
                        to = endPoint;
                        from_2 = startPoint + Length;
                        to_2 = Length;
                        best = GetBestIndex(curPoint, from, to, x,y);
                        // The second range starts from the best point of the first, so the result
                        // is the closest point over both ranges.
                        best = GetBestIndex(best, from_2, to_2, x,y);
                    }
                    else if (startPoint >= 0 && endPoint >= Length)
                    {
                        from = 0;
                        // Near the end, the window wraps to the start. With 1000 points and a last
                        // match of 950, it searches 0–49 and 850–999.
                        to = endPoint - Length;
                        from_2 = startPoint;
                        to_2 = Length;
                        best = GetBestIndex(curPoint, from, to,x,y);
                        best = GetBestIndex(best, from_2, to_2,x,y);
                    }
                }
            }
            return best;
        }

        private double GetDistance(int index, double x, double y)
        {
            double xD = point[index].p_x - x;
            double yD = point[index].p_y - y;
            return MathTool.CalcDistance(xD, yD);
        }

    }
}
