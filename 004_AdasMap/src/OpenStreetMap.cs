/*
 * Holds a map as three id-keyed dictionaries of nodes, ways and relations. Read fills them through
 * OsmMap's list parser, and Save writes them back as XML of the same shape. A read followed by a
 * save therefore round-trips the fields that both sides handle.
 */
using System.Collections.Generic;
using System.Xml.Linq;


namespace Adas.Map
{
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
        /// Empties all three tables, then fills them from the file through OsmMap, keyed by id.
        /// </summary>
        public void Read(string filename)
        {
            nodes.Clear();
            ways.Clear();
            relations.Clear();

            OsmMap osmMap = new OsmMap();
            osmMap.OsmRead(filename);
            // Indexer assignment lets a later element with a repeated id replace the earlier one
            // instead of throwing. OsmRead swallows its errors, so a missing or malformed file
            // leaves the tables empty or holding only what was parsed before the failure.
            foreach (Node node in osmMap.nodes)
                nodes[node.id] = node;
            foreach (Way way in osmMap.ways)
                ways[way.id] = way;
            foreach (Relation relation in osmMap.relations)
                relations[relation.id] = relation;
        }

        /// <summary>
        /// Writes the tables as the OSM XML that OsmMap.OsmRead reads.
        /// </summary>
        public void Save(string filename)
        {
            XElement root = new XElement("osm");
            // Entries come out in dictionary enumeration order, which need not follow the input
            // file. visible and version are not written.
            foreach (Node node in nodes.Values)
            {
                root.Add(new XElement("node", new XAttribute("id", node.id), new XAttribute("lat", node.lat), new XAttribute("lon", node.lon)));
            }
            foreach (Way way in ways.Values)
            {
                XElement element = new XElement("way", new XAttribute("id", way.id));
                foreach (Nd nd in way.nodeRefs)
                    element.Add(new XElement("nd", new XAttribute("ref", nd.refid)));
                root.Add(element);
            }
            foreach (Relation relation in relations.Values)
            {
                root.Add(new XElement("relation", new XAttribute("id", relation.id),
                    Member("left", relation.left), Member("right", relation.right),
                    relation.type == null ? null : Tag("type", relation.type),
                    Tag("speed", relation.speed), Tag("road_level", relation.road_level), Tag("lanes", relation.lanes)));
            }
            // Overwrites any existing file.
            new XDocument(root).Save(filename);
        }

        private static XElement Member(string role, int wayId)
        {
            return new XElement("member", new XAttribute("type", "way"), new XAttribute("ref", wayId), new XAttribute("role", role));
        }

        private static XElement Tag(string key, object value)
        {
            return new XElement("tag", new XAttribute("k", key), new XAttribute("v", value));
        }
    }
}
