/*
 * Parses an OSM-style XML file into lists of nodes, ways and relations, looking only at direct
 * children of the root. Nodes give id, lat and lon; ways give their nd references in document
 * order; relations give left and right way members and four known tags. The lists are never
 * cleared, so reading twice appends. Every parse error is swallowed, leaving whatever was added
 * before it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Adas.Map
{
    using System.Xml.Linq;

    public class OsmMap
    {
        public List<Node> nodes = new List<Node>();
        public List<Way> ways = new List<Way>();
        public List<Relation> relations = new List<Relation>();

        /// <summary>
        /// Reads nad.osm from the working directory.
        /// </summary>
        public void OsmRead()
        {
            OsmRead("nad.osm");
        }

        public void OsmRead(string filename)
        {
            // Any failure, such as a missing file, a missing attribute or a number that does not
            // parse, jumps to the empty catch. The rest of the file is then abandoned without any
            // signal to the caller.
            try
            {
                XDocument xdoc = XDocument.Load(filename);
                XElement root = xdoc.Root;

                foreach (XElement element in root.Elements())
                {
                    // The name string includes any namespace in braces, so only elements without a
                    // namespace match a case. Other element kinds are ignored.
                    switch (element.Name.ToString())
                    {
                        case "node":
                            {
                                Node tempNode = new Node();
                                tempNode.id = int.Parse(element.Attribute("id").Value);
                                // Coordinates parse with the invariant culture, matching the
                                // culture-independent numbers that OpenStreetMap.Save writes.
                                tempNode.lat = double.Parse(element.Attribute("lat").Value, CultureInfo.InvariantCulture);
                                tempNode.lon = double.Parse(element.Attribute("lon").Value, CultureInfo.InvariantCulture);
                                nodes.Add(tempNode);
                            }
                            break;
                        case "way":
                            {
                                Way tempWay = new Way();
                                tempWay.id = int.Parse(element.Attribute("id").Value);
                                foreach (XElement path in element.Elements())
                                {
                                    // Children other than nd, such as tags on a way, are skipped.
                                    if (path.Name == "nd")
                                    {
                                        tempWay.nodeRefs.Add(new Nd()
                                        {
                                            refid = int.Parse(path.Attribute("ref").Value),
                                        });
                                    }
                                }
                                ways.Add(tempWay);
                            }
                            break;
                        case "relation":
                            {
                                Relation tempRelation = new Relation();
                                tempRelation.id = int.Parse(element.Attribute("id").Value);
                                foreach (XElement path in element.Elements())
                                {
                                    if (path.Name == "member")
                                    {
                                        // Only way members with role left or right are kept. If a
                                        // role repeats, the last one wins, and an absent role
                                        // leaves 0.
                                        if (path.Attribute("type").Value == "way" && path.Attribute("role").Value == "left")
                                        {
                                            tempRelation.left = int.Parse(path.Attribute("ref").Value);
                                        }
                                        if (path.Attribute("type").Value == "way" && path.Attribute("role").Value == "right")
                                        {
                                            tempRelation.right = int.Parse(path.Attribute("ref").Value);
                                        }
                                    }


                                    // Unknown tag keys are ignored, and absent ones keep their
                                    // defaults: null for type and 0 for the numbers.
                                    if (path.Name == "tag")
                                    {
                                        if (path.Attribute("k").Value == "type")
                                        {
                                            tempRelation.type = path.Attribute("v").Value;
                                        }
                                        if (path.Attribute("k").Value == "speed")
                                        {
                                            // Parsed as float and then widened, so "12.3" is
                                            // stored as 12.300000190734863.
                                            tempRelation.speed = float.Parse(path.Attribute("v").Value, CultureInfo.InvariantCulture);
                                        }
                                        if (path.Attribute("k").Value == "road_level")
                                        {
                                            tempRelation.road_level = int.Parse(path.Attribute("v").Value);
                                        }
                                        if (path.Attribute("k").Value == "lanes")
                                        {
                                            tempRelation.lanes = int.Parse(path.Attribute("v").Value);
                                        }
                                    }
                                }
                                relations.Add(tempRelation);
                            }
                            break;
                    }
                }
            }
            catch { }
        }
    }
}
