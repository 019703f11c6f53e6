/*
 * Checks the map readers and writers and the coordinate conversion. The base-map tests each run in
 * a fresh temporary folder, because all of them use the fixed name map_trajectory.txt there. Both
 * map classes set a German culture, whose decimal separator is a comma. This shows that files
 * still read and write dot decimals.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Adas.Localisation;
using Adas.Map;
using obu_lcm;
using Xunit;

namespace AdasTests
{
    [Collection("working folder")]
    public class BaseMapTests
    {
        /// <summary>
        /// A new temporary folder per test gives each one its own map_trajectory.txt. The
        /// collection keeps these directory changes from overlapping the control tests.
        /// </summary>
        public BaseMapTests()
        {
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            // Map files keep dot decimals under a comma locale too.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        }

        [Fact]
        public void ReadFileKeepsOnlyLinesOfSixteenNumbers()
        {
            // Only the first and fourth lines have sixteen numbers. The second has fifteen and the
            // third has "x" in the heading place, so the test expects both to be skipped. The
            // ninth number is the heading and the sixteenth is the steer angle.
            File.WriteAllLines("map_trajectory.txt", new[] {
                "30.1 114.1 0 0 0 0 0 0 90 0 0 0 0 0 0 1.5",
                "30.2 114.2 0 0 0 0 0 0 90 0 0 0 0 0 0",
                "30.3 114.3 0 0 0 0 0 0 x 0 0 0 0 0 0 2.5",
                "30.4 114.4 0 0 0 0 0 0 180 0 0 0 0 0 0 3.5" });
            BaseMap map = new BaseMap();
            map.ReadFile();
            Assert.Equal(2, map.pointCount);
            Assert.Equal(new[] { 30.1, 30.4 }, map.listPath.Select(p => p.lat));
            Assert.Equal(new[] { 90.0, 180.0 }, map.listPath.Select(p => p.heading));
            Assert.Equal(new[] { 1.5, 3.5 }, map.listSteer);
        }

        [Fact]
        public void SavedMapReadsBack()
        {
            BaseMap map = new BaseMap();
            // The saved values use several fields, and a negative steer with fractions, so that a
            // swapped or truncated column would show up on reading back.
            map.listPath.Add(new ins_info() { lat = 30.45, lon = 114.31, height = 20, longitudinal_speed = 3, heading = 271.5, heading_speed = 0.25 });
            map.listSteer.Add(-12);
            map.SaveFile();

            BaseMap read = new BaseMap();
            read.ReadFile();
            ins_info p = read.listPath.Single();
            Assert.Equal(new[] { 30.45, 114.31, 20, 3, 271.5, 0.25, -12 },
                new[] { p.lat, p.lon, p.height, p.longitudinal_speed, p.heading, p.heading_speed, read.listSteer.Single() });
        }

        [Fact]
        public void RecordAppendsALineEveryTick()
        {
            BaseMap map = new BaseMap();
            // Recording takes its pose from insData and its steer angle from vehiData. Setting
            // only a few fields makes the expected line easy to write.
            map.insData = new ins_info() { lat = 30.5, lon = 114.5, heading = 45 };
            map.vehiData = new vehicle_info() { steer_angle = 7.5 };
            map.StartRecord();
            // At least four lines show that recording repeats on its own timer rather than writing
            // once.
            Assert.True(ControlTests.WaitFor(() => File.Exists("map_trajectory.txt") && File.ReadAllLines("map_trajectory.txt").Length >= 4));
            map.StopRecord();
            // The pause lets a tick already in progress finish before the file is read.
            Thread.Sleep(200);

            string[] lines = File.ReadAllLines("map_trajectory.txt");
            // The expected layout puts lat and lon first, six zeros, the heading ninth, six more
            // zeros and the steer last. The dot in "7.5" is kept despite the German culture.
            Assert.All(lines, line => Assert.Equal("30.5 114.5 0 0 0 0 0 0 45 0 0 0 0 0 0 7.5", line));
        }
    }

    public class OsmTests
    {
        /// <summary>
        /// These tests work on their own temporary files, so they change only the culture and need
        /// not join the working-folder collection.
        /// </summary>
        public OsmTests()
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        }

        /// <summary>
        /// The way references both nodes. The relation names way 10 as left and way 11 as right
        /// even though way 11 is not defined, and its tags carry type, speed, road level and lane
        /// count.
        /// </summary>
        private const string Osm = @"<osm>
  <node id='1' lat='30.1' lon='114.1' />
  <node id='2' lat='30.2' lon='114.2' />
  <way id='10'><nd ref='1' /><nd ref='2' /><tag k='highway' v='lane' /></way>
  <relation id='100'>
    <member type='way' ref='10' role='left' /><member type='way' ref='11' role='right' />
    <tag k='type' v='lanelet' /><tag k='speed' v='13.9' /><tag k='road_level' v='2' /><tag k='lanes' v='3' />
  </relation>
</osm>";

        private static string OsmFile(string text)
        {
            // GetTempFileName creates a new, uniquely named empty file, so parallel tests never
            // share a path.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void OsmReadFillsTheLists()
        {
            string file = OsmFile(Osm);
            OsmMap map = new OsmMap();
            map.OsmRead(file);
            Assert.Equal(new[] { 30.1, 30.2 }, map.nodes.Select(n => n.lat));
            Assert.Equal(new[] { 1, 2 }, map.ways.Single().nodeRefs.Select(n => n.refid));
            Relation r = map.relations.Single();
            // The speed is compared with 13.9 stored as a float and then widened. The test
            // therefore expects the reader to keep speed at float precision.
            Assert.Equal(new object[] { 10, 11, "lanelet", (double)13.9f, 2, 3 }, new object[] { r.left, r.right, r.type, r.speed, r.road_level, r.lanes });
        }

        [Fact]
        public void BadOrMissingFileIsSwallowed()
        {
            // The XML breaks off inside the second node. The test expects OsmRead not to throw,
            // and to keep no nodes at all, not even the complete first one.
            string file = OsmFile("<osm><node id='1' lat='30.1' lon='114.1' /><node id='x'");
            OsmMap map = new OsmMap();
            map.OsmRead(file);
            // A missing file must also be absorbed without an exception.
            map.OsmRead(file + ".missing");
            Assert.Empty(map.nodes);
        }

        [Fact]
        public void OpenStreetMapSaveThenReadGivesTheSameTables()
        {
            string file = OsmFile(Osm);
            OpenStreetMap map = new OpenStreetMap();
            map.Read(file);
            // Unlike OsmMap's lists, OpenStreetMap keys its tables by element id.
            Assert.Equal(new[] { 1, 2 }, map.nodes.Keys);
            map.Save(file + ".saved");

            OpenStreetMap back = new OpenStreetMap();
            back.Read(file + ".saved");
            // Comparing (id, lat, lon) tuples in order checks both the values and their order
            // after the round trip through Save and Read.
            Assert.Equal(map.nodes.Values.Select(n => (n.id, n.lat, n.lon)), back.nodes.Values.Select(n => (n.id, n.lat, n.lon)));
            Assert.Equal(new[] { 1, 2 }, back.ways[10].nodeRefs.Select(n => n.refid));
            Relation r = back.relations[100];
            Assert.Equal(new object[] { 10, 11, "lanelet", (double)13.9f, 2, 3 }, new object[] { r.left, r.right, r.type, r.speed, r.road_level, r.lanes });
        }
    }

    public class CoordToolTests
    {
        [Fact]
        public void PlaneMetresAroundTheScenePoint()
        {
            CoordTool coord = new CoordTool();
            // CalcX and CalcY measure metres from the current origin, so the origin itself maps to
            // (0, 0). Converting there and back must agree to nine decimal places.
            Assert.Equal(0, coord.CalcX(coord.originWuhan.lon), 6);
            Assert.Equal(0, coord.CalcY(coord.originWuhan.lat), 6);
            Assert.Equal(30.46, coord.CalcLat(coord.CalcY(30.46)), 9);
            Assert.Equal(114.32, coord.CalcLon(coord.CalcX(114.32)), 9);
            // 30.46 lies about 0.0019 degrees north of the origin: some 180 m once scaled by its cosine.
            Assert.InRange(coord.CalcY(30.46), 150, 250);
        }

        [Fact]
        public void WorkTypeChoosesTheScenePoint()
        {
            CoordTool coord = new CoordTool();
            coord.Init(WorkType.LongLingShan);
            Assert.Equal(0, coord.CalcX(coord.originLonglingshan.lon), 6);
            Assert.Equal(0, coord.CalcY(coord.originLonglingshan.lat), 6);
            // 7 is not a named WorkType, and the test expects the origin to stay at the previously
            // chosen scene point.
            coord.Init((WorkType)7);
            Assert.Equal(0, coord.CalcY(coord.originLonglingshan.lat), 6);
            // With four coordinates, the test expects x to be measured from the longitude of the
            // second pair passed.
            coord.Init(coord.originWuhan.lat, coord.originWuhan.lon, coord.originMapMaking.lat, coord.originMapMaking.lon);
            Assert.Equal(0, coord.CalcX(coord.originMapMaking.lon), 6);
            coord.Init(coord.originShanghai.lat, coord.originShanghai.lon);
            Assert.Equal(0, coord.CalcX(coord.originShanghai.lon), 6);
        }
    }
}
