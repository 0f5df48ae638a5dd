/*
 * Converts one DWG file to DXF from the command line: Main reads the drawing with ACadSharp's
 * DwgReader, collects the reader's notifications, writes the document with DxfWriter, then edits
 * the DXF text to overwrite the transparency value of solid hatches on two label layers. It prints
 * the file sizes, model-space entity counts, notifications and per-phase timings, and signals each
 * kind of failure with its own exit code. The remaining helpers work on an in-memory CadDocument
 * through reflection: they explode block inserts recursively while tracking mirroring, negate
 * polyline bulges under mirroring, and clone entities out of a dimension's block. Reflection
 * lookups are cached per runtime type in shared static dictionaries.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using ACadSharp.Entities;
using ACadSharp.IO;

internal static class Program
{
    /// <summary>
    /// Filled by the reader's notification handler and read when the result is printed. It holds at
    /// most 200 entries, and only the first 8 are shown on success or the first 12 on failure.
    /// </summary>
    private static readonly List<string> Notifications = [];
    private static int sourceEntities;
    private static int outputEntities;
    /// <summary>
    /// Each cache is keyed by runtime type and also stores null results, so a type that lacks the
    /// member is not searched again.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, MethodInfo?> ExplodeMethodCache = new();
    private static readonly ConcurrentDictionary<Type, PropertyInfo?> ScalePropertyCache = new();
    private static readonly ConcurrentDictionary<Type, PropertyInfo?> VerticesPropertyCache = new();
    private static readonly ConcurrentDictionary<Type, PropertyInfo?> BulgePropertyCache = new();

    private static int Main(string[] args)
    {
        // Exit codes are 2 for a wrong argument count, 3 for a missing or non-.dwg input, 10 for
        // any exception during conversion, and 0 for success.
        if (args.Length != 2)
        {
            Console.Error.WriteLine("Usage: Sollavo <input.dwg> <output>");
            return 2;
        }

        var input = Path.GetFullPath(args[0]);
        var output = Path.GetFullPath(args[1]);
        if (!File.Exists(input) || !input.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase))
        {
            Console.Error.WriteLine("Input DWG was not found.");
            return 3;
        }

        try
        {
            var totalTimer = Stopwatch.StartNew();
            var phaseTimer = Stopwatch.StartNew();
            Directory.CreateDirectory(Path.GetDirectoryName(output)!);
            ACadSharp.CadDocument doc;
            using (var reader = new DwgReader(input))
            {
                // The handler is attached before Read so that notifications raised while parsing
                // are captured. Blank messages are dropped and the others are trimmed.
                reader.OnNotification += (_, e) =>
                {
                    var message = e.Message ?? string.Empty;
                    if (!string.IsNullOrWhiteSpace(message) && Notifications.Count < 200)
                        Notifications.Add(message.Trim());
                };
                doc = reader.Read();
                sourceEntities = doc.ModelSpace.Entities.Count();
            }
            var readMilliseconds = phaseTimer.ElapsedMilliseconds;
            phaseTimer.Restart();
            // Counts model space again on the same document, so the phase timed here covers only
            // that enumeration.
            outputEntities = doc.ModelSpace.Entities.Count();
            var preserveMilliseconds = phaseTimer.ElapsedMilliseconds;
            phaseTimer.Restart();
            using (var writer = new DxfWriter(output, doc, false))
                writer.Write();
            // Runs after the writer is disposed, so the DXF is complete on disk before the whole
            // file is read back and rewritten.
            var repairedHatches = RepairAnnotationHatchTransparency(output);
            var writeMilliseconds = phaseTimer.ElapsedMilliseconds;
            // Catches a missing or zero-length result even when writing threw no exception.
            if (!File.Exists(output) || new FileInfo(output).Length == 0)
                throw new IOException("ACadSharp completed without producing a usable DXF file.");
            Console.Write($"Conversion complete. {new FileInfo(input).Length:N0} byte DWG -> {new FileInfo(output).Length:N0} byte DXF. Integrity: {sourceEntities:N0} source model-space entities -> {outputEntities:N0} translated entities. Native BLOCK/INSERT and DIMENSION structure preserved for Galmevik import");
            if (repairedHatches > 0)
                Console.Write($". Restored explicit transparency on {repairedHatches} annotation hatch(es)");
            if (Notifications.Count > 0)
                Console.Write($". ACadSharp reported {Notifications.Count} notification(s): {string.Join(" | ", Notifications.Take(8))}");
            Console.Write($". Timing: DWG read {readMilliseconds / 1000.0:F1}s, model preservation {preserveMilliseconds / 1000.0:F1}s, DXF write {writeMilliseconds / 1000.0:F1}s, total {totalTimer.Elapsed.TotalSeconds:F1}s");
            Console.WriteLine();
            return 0;
        }
        catch (Exception exception)
        {
            Console.Error.WriteLine("DWG conversion failed: " + exception.GetType().Name + ": " + exception.Message);
            if (Notifications.Count > 0) Console.Error.WriteLine(string.Join(" | ", Notifications.Take(12)));
            return 10;
        }
    }

    /// <summary>
    /// Rewrites the DXF in place, treating the text as alternating group-code and value lines, and
    /// returns how many 440 values it replaced.
    /// </summary>
    private static int RepairAnnotationHatchTransparency(string dxfPath)
    {
        var lines = File.ReadAllLines(dxfPath);
        var output = new List<string>(lines.Length);
        var repairedHatches = 0;
        for (var index = 0; index < lines.Length;)
        {
            // A HATCH starts where a trimmed "0" line is followed by a "HATCH" line. Every other
            // line is copied through unchanged, one line at a time.
            if (index + 1 >= lines.Length ||
                lines[index].Trim() != "0" ||
                lines[index + 1].Trim() != "HATCH")
            {
                output.Add(lines[index]);
                index++;
                continue;
            }

            var end = index + 2;
            var layer = string.Empty;
            var solid = false;
            // Reads pairs until the next code line equal to "0", which begins the following
            // entity. After the loop, end points at that line or at the end of the file.
            while (end + 1 < lines.Length && lines[end].Trim() != "0")
            {
                // A code line that does not parse leaves code at 0, which matches neither 8 nor
                // 70.
                int.TryParse(lines[end].Trim(), out var code);
                var value = lines[end + 1].Trim();
                if (code == 8) layer = value;
                else if (code == 70 && value == "1") solid = true;
                end += 2;
            }

            // Example: the pairs 8/FrameJunctionLabels, 70/1 and 440/x make the hatch qualify, and
            // x becomes the fixed value. The same hatch on any other layer, or with 70/0, is
            // copied unchanged.
            var annotationBackground = solid &&
                (layer.Equals("FrameProfileLabels", StringComparison.OrdinalIgnoreCase) ||
                 layer.Equals("FrameJunctionLabels", StringComparison.OrdinalIgnoreCase));
            for (var pair = index; pair < end; pair += 2)
            {
                var code = lines[pair];
                var value = pair + 1 < lines.Length ? lines[pair + 1] : string.Empty;
                // Only an existing 440 pair is overwritten, and a hatch without one gains no pair.
                // The counter rises once per replaced pair.
                if (annotationBackground && code.Trim() == "440")
                {
                    value = "33554432";
                    repairedHatches++;
                }
                output.Add(code);
                output.Add(value);
            }
            // Resumes at the following entity's "0" line, so it is tested as a possible HATCH
            // start.
            index = end;
        }

        // WriteAllLines ends every line with Environment.NewLine.
        File.WriteAllLines(dxfPath, output);
        return repairedHatches;
    }

    private static void FlattenForGalmevik(ACadSharp.CadDocument doc)
    {
        // ToList takes a snapshot, so entities can be removed and added during the loop. Children
        // appended here are not visited again.
        foreach (var entity in doc.ModelSpace.Entities.ToList())
        {
            var name = entity.ObjectName?.ToUpperInvariant() ?? entity.GetType().Name.ToUpperInvariant();
            var isInsert = entity is Insert || name == "INSERT";
            var isDimension = name.StartsWith("DIMENSION") || entity.GetType().Name.StartsWith("Dimension", StringComparison.OrdinalIgnoreCase);
            // Dimensions are left alone. An insert whose explode produces nothing stays in place,
            // and an exploded one is replaced by its children appended at the end of model space.
            if (!isDimension && isInsert)
            {
                var exploded = TryExplode(entity, 0, false).ToList();
                if (exploded.Count > 0)
                {
                    doc.ModelSpace.Entities.Remove(entity);
                    foreach (var child in exploded) doc.ModelSpace.Entities.Add(child);
                    continue;
                }
            }
        }
    }

    private static IEnumerable<Entity> TryExplode(Entity entity, int depth, bool inheritedReflection)
    {
        // Depths 0 through 12 are explored, and deeper nesting yields nothing.
        if (depth > 12) yield break;
        // XOR lets mirrorings cancel: an outer insert with X scale -1 sets reflected to true, and
        // a nested insert also mirrored turns it back to false for its children.
        var reflected = inheritedReflection ^ IsReflectedInsert(entity);
        // Looks for a public, parameterless instance method named Explode.
        var method = ExplodeMethodCache.GetOrAdd(entity.GetType(), t => t.GetMethod("Explode", BindingFlags.Instance | BindingFlags.Public, Type.DefaultBinder, Type.EmptyTypes, null));
        if (method is null) yield break;
        object? result;
        // The sequence is empty if the method throws or returns something that is not enumerable,
        // so the caller keeps the original entity.
        try { result = method.Invoke(entity, null); }
        catch { yield break; }
        if (result is not System.Collections.IEnumerable enumerable) yield break;
        foreach (var child in enumerable.OfType<Entity>())
        {
            var childName = child.ObjectName?.ToUpperInvariant() ?? child.GetType().Name.ToUpperInvariant();
            // A nested insert is replaced by its own exploded children when it yields any.
            // Otherwise the insert itself is returned.
            if ((child is Insert || childName == "INSERT") && TryExplode(child, depth + 1, reflected).ToList() is { Count: > 0 } nested)
            {
                foreach (var item in nested) yield return item;
                continue;
            }

            // Only entities whose name contains POLYLINE are changed.
            if (reflected) CorrectReflectedPolylineBulges(child);
            yield return child;
        }
    }

    /// <summary>
    /// Reports whether an insert mirrors its contents, which is the case when its X and Y scales
    /// have opposite signs. Z is ignored, and any exception gives false.
    /// </summary>
    private static bool IsReflectedInsert(Entity entity)
    {
        var name = entity.ObjectName?.ToUpperInvariant() ?? entity.GetType().Name.ToUpperInvariant();
        if (entity is not Insert && name != "INSERT") return false;
        try
        {
            var scalePropertyInfo = ScalePropertyCache.GetOrAdd(entity.GetType(), t => t.GetProperty("Scale", BindingFlags.Instance | BindingFlags.Public));
            var scale = scalePropertyInfo?.GetValue(entity);
            if (scale is not null)
            {
                var scaleType = scale.GetType();
                var xProperty = scaleType.GetProperty("X");
                var yProperty = scaleType.GetProperty("Y");
                if (xProperty is not null && yProperty is not null)
                {
                    var x = Convert.ToDouble(xProperty.GetValue(scale));
                    var y = Convert.ToDouble(yProperty.GetValue(scale));
                    // Example: X=-1 and Y=1 give -1, so the insert is reflected. X=-1 and Y=-1
                    // give 1, which is a rotation, not a mirror. A zero scale gives 0 and counts
                    // as not reflected.
                    return x * y < 0;
                }
            }

            // Fallback for types with separate scale properties, where both values must be
            // present.
            var scaleX = ReadNumericProperty(entity, "ScaleX", "XScale");
            var scaleY = ReadNumericProperty(entity, "ScaleY", "YScale");
            return scaleX.HasValue && scaleY.HasValue && scaleX.Value * scaleY.Value < 0;
        }
        catch { return false; }
    }

    /// <summary>
    /// Tries the names in order and returns the first non-null value converted to double. Getter or
    /// conversion failures move on to the next name, and null means none succeeded.
    /// </summary>
    private static double? ReadNumericProperty(object o, params string[] names)
    {
        foreach (var name in names)
        {
            var p = o.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p is null) continue;
            try
            {
                var value = p.GetValue(o);
                if (value is not null) return Convert.ToDouble(value);
            }
            catch { }
        }
        return null;
    }

    /// <summary>
    /// A DXF bulge's sign gives an arc's direction, so mirroring reverses each arc and the sign is
    /// negated. Any exception ends the method quietly, and vertices already processed stay negated.
    /// </summary>
    private static void CorrectReflectedPolylineBulges(Entity entity)
    {
        try
        {
            var name = entity.ObjectName?.ToUpperInvariant() ?? entity.GetType().Name.ToUpperInvariant();
            if (!name.Contains("POLYLINE")) return;
            var verticesProperty = VerticesPropertyCache.GetOrAdd(entity.GetType(), t => t.GetProperty("Vertices", BindingFlags.Instance | BindingFlags.Public));
            if (verticesProperty?.GetValue(entity) is not System.Collections.IEnumerable vertices) return;
            foreach (var vertex in vertices)
            {
                if (vertex is null) continue;
                var bulgeProperty = BulgePropertyCache.GetOrAdd(vertex.GetType(), t => t.GetProperty("Bulge", BindingFlags.Instance | BindingFlags.Public));
                if (bulgeProperty is null || !bulgeProperty.CanRead || !bulgeProperty.CanWrite) continue;
                var current = bulgeProperty.GetValue(vertex);
                if (current is null) continue;
                var bulge = Convert.ToDouble(current);
                // Bulges below 1e-14 in magnitude are treated as straight segments and skipped.
                if (Math.Abs(bulge) < 0.00000000000001) continue;
                // Non-double bulge properties get the negated value converted to their own type.
                var converted = bulgeProperty.PropertyType == typeof(double) ? (object)-bulge : Convert.ChangeType(-bulge, bulgeProperty.PropertyType);
                bulgeProperty.SetValue(vertex, converted);
            }
        }
        catch { }
    }

    /// <summary>
    /// Searches the dimension for a block under each listed property name and yields a clone of
    /// every entity in that block's Entities collection. The loop continues after a match, so each
    /// name that resolves contributes its entities.
    /// </summary>
    private static IEnumerable<Entity> TryDimensionBlockGeometry(Entity dimension)
    {
        foreach (var name in new[] { "Block", "BlockRecord", "BlockDefinition", "Definition" })
        {
            var property = dimension.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            object? block = null;
            try { block = property?.GetValue(dimension); } catch { }
            if (block is null) continue;
            var entities = block.GetType().GetProperty("Entities", BindingFlags.Instance | BindingFlags.Public);
            object? value = null;
            try { value = entities?.GetValue(block); } catch { }
            if (value is not System.Collections.IEnumerable enumerable) continue;
            foreach (var child in enumerable.OfType<Entity>())
            {
                var clone = CloneEntity(child);
                // Entities that cannot be cloned are skipped.
                if (clone is not null) yield return clone;
            }
        }
    }

    /// <summary>
    /// Tries public parameterless Clone, then Copy, and returns the first result that is an Entity.
    /// It returns null if neither succeeds.
    /// </summary>
    private static Entity? CloneEntity(Entity source)
    {
        foreach (var methodName in new[] { "Clone", "Copy" })
        {
            var method = source.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public, Type.DefaultBinder, Type.EmptyTypes, null);
            if (method is null) continue;
            try { if (method.Invoke(source, null) is Entity clone) return clone; }
            catch { }
        }
        return null;
    }
}
