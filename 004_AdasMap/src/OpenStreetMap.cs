using System.Collections.Generic;


namespace Adas.Map
{
    /// <summary>
    /// Keyed by element id, so a repeated id cannot be stored twice.
    /// </summary>
    public class OpenStreetMap
    {
        public Dictionary<int, Node> nodes;
        public Dictionary<int, Way> ways;
        public Dictionary<int, Relation> relations;

        public OpenStreetMap()
        {
            nodes = new Dictionary<int, Node>();
            ways = new Dictionary<int, Way>();
            relations = new Dictionary<int, Relation>();
        }

        /// <summary>
        /// Empties all three tables; filename is not read.
        /// </summary>
        public void Read(string filename)
        {
            nodes.Clear();
            ways.Clear();
            relations.Clear();
        }

        public void Save(string filename)
        {
        }
    }
}
