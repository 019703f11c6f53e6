/*
 * Plain data types for the map: Node, Way and Relation carry id, visible and version from Element,
 * a Way lists node ids through Nd, and a Relation names its left and right way ids.
 */
using System.Collections.Generic;

namespace Adas.Map
{
    public class Element
    {
        public int id;
        public bool visible;
        public int version;
    }

    public class Node : Element
    {
        public double lat;
        public double lon;
    }

    public class Nd
    {
        public int refid;
    }

    public class Way : Element
    {
        public List<Nd> nodeRefs = new List<Nd>();
    }

    public class Relation : Element
    {
        public int left;
        public int right;
        public string type;
        public double speed;
        public int road_level;
        public int lanes;
    }
}
