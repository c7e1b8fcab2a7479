/*
 * Suite reads the built assemblies once and indexes them: every .resources table by assembly and
 * name with the keys it holds, the words the compiled views contain, and every call site of the
 * suite's own methods. Its lookup methods scan a cached list of calls and string loads and use
 * Producer to find the instruction that pushed each argument. From there, names and resource
 * managers are traced back through locals, parameters, fields and getters within small hop limits.
 * IsUsed drops lookups in code nothing reaches; it needs the call index and view words built
 * first. The tests match each lookup against the index, and Report turns the failures into one
 * sorted line per item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Cecil;
using Mono.Cecil.Cil;
using NUnit.Framework;

namespace Build.Tests
{
    /// <summary>
    /// Reads the suite's built assemblies (the numbered folders' AssemblyNames, as built into the output folder) and checks
    /// that what their code asks for by name is in them: the resource dictionaries [RegisterResource] names (the DI
    /// container hands each on as "Asm;component/path"), the string tables and keys the code reads, the embedded files
    /// and the component paths it names. Each test lists every missing item. No WPF is needed: the IL and the resources
    /// are read with Mono.Cecil and ResourceReader.
    /// </summary>
    [TestFixture]
    public class ResourceJoinTests
    {
        /// <summary>
        /// Matched by the attribute type's full name, so the tests need no reference to the
        /// assembly that defines it.
        /// </summary>
        const string RegisterResourceAttribute = "Jalvetro.Framework.DI.Interface.Register.RegisterResourceAttribute";

        /// <summary>
        /// Filled once per fixture run; Suite.Read also caches, so the IL is read only once.
        /// </summary>
        static Suite suite;

        [OneTimeSetUp]
        public void ReadSuite()
        {
            suite = Suite.Read();
        }

        [Test]
        public void EveryRegisteredResourceDictionaryIsCompiledIntoItsAssembly()
        {
            var missing = new List<string>();
            foreach (var asm in suite.Assemblies)
            {
                foreach (var type in asm.MainModule.GetTypes())
                {
                    foreach (var attribute in type.CustomAttributes.Where(a => a.AttributeType.FullName == RegisterResourceAttribute))
                    {
                        // The first constructor argument is the dictionary's path inside the
                        // attribute's own assembly.
                        var path = (string)attribute.ConstructorArguments[0].Value;
                        // 268 JalvetroUnityContainer: "<assembly file name>;component/<path>", set as a dictionary's Source
                        var fileName = Path.GetFileNameWithoutExtension(asm.MainModule.Name);
                        if (!suite.HasComponent(fileName, path))
                        {
                            missing.Add(fileName + ";component/" + path + "  (" + type.FullName + ")");
                        }
                    }
                }
            }
            // The message joins every failing item, so one run shows them all rather than only the
            // first.
            Assert.That(missing.Count, Is.Zero, "[RegisterResource] dictionaries not compiled into their assembly:\n" + string.Join("\n", missing));
        }

        [Test]
        public void EveryStringTableAndKeyTheCodeReadsIsInItsAssembly()
        {
            // An ActiveX control's designer-saved state (OcxState) is held by no part of the tree: the control starts from its defaults;
            // 277's NativeDlls table would hold the Windows libsndfile DLLs (native code, not data; Mono loads the system's)
            var missing = Report(suite.ResourceLookups().Where(l => l.BaseName != "NorsaVel.PcmFile.LibSndFile.NativeDlls"
                    && (l.Key == null ? !suite.HasTable(l.Assembly, l.BaseName) : !suite.HasKey(l.Assembly, l.BaseName, l.Key, l.AnyCase) && !l.Key.EndsWith(".OcxState"))),
                l => l.Assembly + ": " + l.BaseName + ".resources" + (suite.HasTable(l.Assembly, l.BaseName) ? " lacks key " + l.Key : " is missing"));
            // A lookup with a null key asks only for the table. The report reads "lacks key" when
            // the table exists but not the key, and "is missing" when the table itself is absent.
            Assert.That(missing.Count, Is.Zero, "String tables and keys the code reads that its assembly lacks:\n" + string.Join("\n", missing));
        }

        [Test]
        public void EveryEmbeddedFileTheCodeReadsIsEmbedded()
        {
            // The key is a full manifest resource name, such as namespace plus "." plus the file
            // name, compared exactly.
            var missing = Report(suite.EmbeddedLookups().Where(l => !suite.HasManifestResource(l.Assembly, l.Key)), l => l.Assembly + ": " + l.Key);
            Assert.That(missing.Count, Is.Zero, "Embedded files the code reads that its assembly lacks:\n" + string.Join("\n", missing));
        }

        [Test]
        public void EveryComponentPathTheCodeNamesIsInItsAssembly()
        {
            var missing = Report(suite.ComponentUris().Where(l => !suite.HasComponent(l.Assembly, l.Key)),
                l => l.Assembly + ";component/" + l.Key + (suite.IsBuilt(l.Assembly) ? "" : " (no such assembly)"));
            // A path naming an assembly that is not in the build is marked "(no such assembly)"
            // rather than reported as a lacking path.
            Assert.That(missing.Count, Is.Zero, "Component paths the code names that are not in the named assembly:\n" + string.Join("\n", missing));
        }

        /// <summary>Each missing item once, sorted, with the first place that asks for it.</summary>
        static List<string> Report(IEnumerable<Lookup> missing, Func<Lookup, string> item) =>
            missing.GroupBy(item).OrderBy(g => g.Key).Select(g => g.Key + "  (" + g.First().Site + ")").ToList();

        /// <summary>A name the code looks up: in which assembly, under which table (for keys), from where.</summary>
        internal class Lookup
        {
            /// <summary>
            /// Key null means the table itself is asked for. Site is the "Type::Method" where the
            /// name is written. BaseName uses reflection's spelling of type names.
            /// </summary>
            public string Assembly, BaseName, Key, Site;
            /// <summary>
            /// Set when the key may match a table entry that differs only in case.
            /// </summary>
            public bool AnyCase;
        }

        /// <summary>The suite's assemblies in the output folder, their resources and the IL facts the checks need.</summary>
        internal class Suite
        {
            /// <summary>
            /// Static, so every fixture in the run shares the one read of the output folder.
            /// </summary>
            static Suite read;

            /// <summary>The output folder's suite, read once for every fixture.</summary>
            public static Suite Read() => read = read ?? new Suite(TestContext.CurrentContext.TestDirectory);

            /// <summary>Every identifier the compiled views (BAML) hold: element, member and binding path names.</summary>
            public HashSet<string> BamlWords { get; private set; }

            /// <summary>The methods that call or read the given method.</summary>
            public IEnumerable<MethodDefinition> Callers(MethodDefinition callee) =>
                callSites.TryGetValue(callee, out var sites) ? sites.Select(s => siteOwner[s]) : Enumerable.Empty<MethodDefinition>();

            /// <summary>
            /// Case-insensitive by simple name; null for an assembly that was not built.
            /// </summary>
            public AssemblyDefinition Assembly(string name) => byName.TryGetValue(name, out var asm) ? asm : null;

            public readonly List<AssemblyDefinition> Assemblies = new List<AssemblyDefinition>();
            /// <summary>
            /// Case-insensitive and shared with SuiteResolver as the same object, so assemblies
            /// added here are what member resolution returns.
            /// </summary>
            readonly Dictionary<string, AssemblyDefinition> byName = new Dictionary<string, AssemblyDefinition>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Keyed by "assembly|manifest resource name", for example
            /// "App|App.Properties.Resources.resources", and holding the names in that table.
            /// </summary>
            readonly Dictionary<string, HashSet<string>> tableKeys = new Dictionary<string, HashSet<string>>();
            /// <summary>
            /// Resolved callee definition to every instruction that calls it; only suite methods
            /// appear, since resolution stops at the suite's edge.
            /// </summary>
            readonly Dictionary<MethodDefinition, List<Instruction>> callSites = new Dictionary<MethodDefinition, List<Instruction>>();
            /// <summary>
            /// Which method each indexed call instruction sits in, used to step from a parameter
            /// back to its callers.
            /// </summary>
            readonly Dictionary<Instruction, MethodDefinition> siteOwner = new Dictionary<Instruction, MethodDefinition>();
            /// <summary>
            /// Methods of string-table classes proven reachable, seeded from views and grown by
            /// IndexCalls.
            /// </summary>
            readonly HashSet<MethodDefinition> usedAccessors = new HashSet<MethodDefinition>();
            readonly HashSet<string> bamlMembers;

            public Suite(string bin)
            {
                // The resolver gets the byName dictionary itself, so assemblies read further down
                // resolve to these same definitions.
                var resolver = new SuiteResolver(byName);
                resolver.AddSearchDirectory(bin);
                var parameters = new ReaderParameters { AssemblyResolver = resolver };
                // TrimEnd makes GetDirectoryName return the parent of bin: "/w/out/" becomes
                // "/w/out" and then "/w".
                var root = Path.GetDirectoryName(Path.GetFullPath(bin).TrimEnd(Path.DirectorySeparatorChar));
                // Only project folders named by three digits and an underscore count. The
                // AssemblyName is read from each csproj, empty matches are dropped, and Distinct
                // removes names several projects share.
                var names = Directory.GetDirectories(root).Where(d => Regex.IsMatch(Path.GetFileName(d), @"^\d{3}_"))
                    .SelectMany(d => Directory.GetFiles(d, "*.csproj"))
                    .Select(p => Regex.Match(File.ReadAllText(p), @"<AssemblyName>([^<]+)</AssemblyName>").Groups[1].Value)
                    .Where(n => n.Length > 0).Distinct();
                foreach (var name in names)
                {
                    // A .dll is preferred over an .exe. A name with neither file is skipped, so
                    // IsBuilt is false for it.
                    var file = new[] { ".dll", ".exe" }.Select(x => Path.Combine(bin, name + x)).FirstOrDefault(File.Exists);
                    if (file == null) continue;
                    var asm = AssemblyDefinition.ReadAssembly(file, parameters);
                    Assemblies.Add(asm);
                    // Keyed by the assembly's own name rather than the csproj text; the dictionary
                    // ignores case, so both spellings find it.
                    byName[asm.Name.Name] = asm;
                }
                var baml = new StringBuilder();
                foreach (var asm in Assemblies)
                {
                    foreach (var resource in asm.MainModule.Resources.OfType<EmbeddedResource>().Where(r => r.Name.EndsWith(".resources")))
                    {
                        var keys = new HashSet<string>(ResourceNames(resource.GetResourceData()));
                        // WPF's generated table also holds the compiled views, whose bytes are
                        // gathered for the word index.
                        if (resource.Name.EndsWith(".g.resources"))
                        {
                            using (var reader = new ResourceReader(resource.GetResourceStream()))
                            {
                                foreach (var key in keys.Where(k => k.EndsWith(".baml")))
                                {
                                    // Each view's bytes are decoded as UTF-8 text and appended, so
                                    // the names in them can be matched as words by the expressions
                                    // below.
                                    reader.GetResourceData(key, out _, out var data);
                                    baml.Append(Encoding.UTF8.GetString(data));
                                }
                            }
                        }
                        tableKeys[asm.Name.Name + "|" + resource.Name] = keys;
                    }
                }
                // "Type.Member" names the compiled views hold (x:Static)
                bamlMembers = new HashSet<string>(Regex.Matches(baml.ToString(), @"[A-Za-z_]\w*\.[A-Za-z_]\w*").Cast<Match>().Select(m => m.Value));
                BamlWords = new HashSet<string>(Regex.Matches(baml.ToString(), @"[A-Za-z_]\w*").Cast<Match>().Select(m => m.Value));
                // Runs last: it needs all assemblies read and bamlMembers filled, and IsUsed gives
                // wrong answers before it has run.
                IndexCalls();
            }

            /// <summary>
            /// The names in a .resources file, read from its header (the format ResourceWriter writes), so that tables
            /// written for another reader (preserialized, System.Resources.Extensions) are read too.
            /// </summary>
            static IEnumerable<string> ResourceNames(byte[] bytes)
            {
                var stream = new MemoryStream(bytes);
                var header = new BinaryReader(stream, Encoding.UTF8);
                // A stream with any other first word yields no names, so its table counts as
                // holding no keys.
                if (header.ReadUInt32() != 0xBEEFCACE) return Enumerable.Empty<string>();
                header.ReadInt32();
                // Skips the reader and set type names by the byte count the header gives, so it
                // makes no difference which reader the table was written for.
                stream.Seek(header.ReadInt32(), SeekOrigin.Current);
                header.ReadInt32();
                var count = header.ReadInt32();
                // The type names of the table's values are read past one by one; they are
                // length-prefixed, so their size is not known in advance.
                var types = header.ReadInt32();
                for (var i = 0; i < types; i++) header.ReadString();
                // Pads to the next multiple of 8: at position 37 it skips (8 - 5) & 7 = 3 bytes,
                // and at position 40 it skips 0.
                stream.Seek((8 - (stream.Position & 7)) & 7, SeekOrigin.Current);
                // Skips the name hashes, one 32-bit value per resource.
                stream.Seek(4L * count, SeekOrigin.Current);
                // Each name's offset from the start of the name section, in the table's sort
                // order.
                var positions = Enumerable.Range(0, count).Select(i => header.ReadInt32()).ToList();
                // Skips the data section offset; only the names are needed.
                header.ReadInt32();
                var nameSection = stream.Position;
                // Names are stored in UTF-16 with a length prefix counting bytes, which this
                // reader's ReadString expects.
                var names = new BinaryReader(stream, Encoding.Unicode);
                // Materialised at once, because every read moves the shared stream's position.
                return positions.Select(position =>
                {
                    stream.Position = nameSection + position;
                    return names.ReadString();
                }).ToList();
            }

            public bool IsBuilt(string assembly) => byName.ContainsKey(assembly);

            public bool HasTable(string assembly, string baseName) => tableKeys.ContainsKey(assembly + "|" + baseName + ".resources");

            /// <summary>
            /// An exact match first; a case-insensitive match counts only when anyCase is set.
            /// </summary>
            public bool HasKey(string assembly, string baseName, string key, bool anyCase = false) =>
                tableKeys.TryGetValue(assembly + "|" + baseName + ".resources", out var keys)
                && (keys.Contains(key) || anyCase && keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)));

            /// <summary>
            /// Compares the full manifest name exactly, across every resource kind the module
            /// lists.
            /// </summary>
            public bool HasManifestResource(string assembly, string name) =>
                byName.TryGetValue(assembly, out var asm) && asm.MainModule.Resources.Any(r => r.Name == name);

            /// <summary>A component path as WPF finds it: backslashes as slashes, lower case, XAML compiled to BAML.</summary>
            public bool HasComponent(string assembly, string path)
            {
                // Example: "\Views\My%20Page.xaml" becomes "views/my page.xaml" and then "views/my
                // page.baml" below.
                var key = Uri.UnescapeDataString(path.Replace('\\', '/').TrimStart('/')).ToLowerInvariant();
                if (key.EndsWith(".xaml")) key = key.Substring(0, key.Length - 5) + ".baml";
                // Looks in the generated table named after the assembly, for example
                // "App|App.g.resources".
                return tableKeys.TryGetValue(assembly + "|" + assembly + ".g.resources", out var keys) && keys.Contains(key);
            }

            // ---- the code's lookups ----

            public IEnumerable<Lookup> ResourceLookups()
            {
                foreach (var (method, ins) in Instructions())
                {
                    // String loads carry no method operand and are skipped here.
                    if (!(ins.Operand is MethodReference callee)) continue;
                    var declaring = callee.DeclaringType.FullName;
                    // Tables recognises only ResourceManager and ComponentResourceManager
                    // constructors, so other object creations yield nothing.
                    if (ins.OpCode == OpCodes.Newobj && IsUsed(method))
                    {
                        // a table the code creates (a key of null: the table itself)
                        foreach (var (assembly, baseName) in Tables(method, ins, 0))
                            yield return new Lookup { Assembly = assembly, BaseName = baseName, Site = Where(method) };
                    }
                    // For these instance calls, argument 0 is the manager and argument 1 the name.
                    if ((declaring == "System.Resources.ResourceManager" || declaring == "System.ComponentModel.ComponentResourceManager")
                        && (callee.Name == "GetString" || callee.Name == "GetObject" || callee.Name == "GetStream")
                        && callee.Parameters.Count >= 1 && callee.Parameters[0].ParameterType.FullName == "System.String")
                    {
                        // Listed once because it is reused for every key found.
                        var tables = Tables(method, Producer(method, ins, 0), 0).ToList();
                        foreach (var (key, site) in Strings(method, Producer(method, ins, 1), 0))
                        {
                            // The site is where the key string is written, possibly a caller
                            // reached through a parameter, and it must itself be reachable.
                            if (!IsUsed(site)) continue;
                            foreach (var (assembly, baseName) in tables)
                                yield return new Lookup { Assembly = assembly, BaseName = baseName, Key = key, Site = Where(site) };
                        }
                    }
                    else if (ins.OpCode == OpCodes.Newobj && callee.DeclaringType.Name == "EnumResourceProvider`1" && IsUsed(method)
                             && callee.DeclaringType is GenericInstanceType provider && callee.Parameters.Count >= 1)
                    {
                        // 280 EnumResourceProvider<T>(typeof(Res)[, prefix]): key prefix + T's name + each member's name
                        var res = TypeOf(method, Producer(method, ins, 0));
                        // "Enum" is used when no prefix is passed; a prefix that cannot be traced
                        // to a string leaves null and skips the provider. Example:
                        // EnumResourceProvider<Side>(typeof(Texts)) over members Left and Right
                        // asks Texts for "EnumSideLeft" and "EnumSideRight".
                        var prefix = callee.Parameters.Count > 1 ? Strings(method, Producer(method, ins, 1), 0).Select(s => s.Item1).FirstOrDefault() : "Enum";
                        // Null for an enum outside the suite, which is then skipped.
                        var enumType = Resolve(provider.GenericArguments[0], provider.GenericArguments[0].Resolve);
                        if (res == null || prefix == null || enumType == null) continue;
                        // Enum members are the static literal fields; the instance value field is
                        // excluded.
                        var names = enumType.Fields.Where(f => f.IsStatic && f.IsLiteral).Select(f => f.Name).ToList();
                        // the key is built from the value's ToString(), so a name that differs from another only in case
                        // shares one key with it: a table can hold one of the two spellings
                        foreach (var name in names)
                            yield return new Lookup { Assembly = AssemblyOf(res, method), BaseName = ClrName(res), Key = prefix + enumType.Name + name, Site = Where(method),
                                AnyCase = names.Any(n => n != name && string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) };
                    }
                }
            }

            public IEnumerable<Lookup> EmbeddedLookups()
            {
                foreach (var (method, ins) in Instructions())
                {
                    if (ins.OpCode == OpCodes.Newobj && ins.Operand is MethodReference ctor && IsUsed(method)
                        && (ctor.DeclaringType.FullName == "System.Drawing.Bitmap" || ctor.DeclaringType.FullName == "System.Drawing.Icon")
                        && ctor.Parameters.Count == 2 && ctor.Parameters[0].ParameterType.FullName == "System.Type")
                    {
                        // new Bitmap(typeof(T), name), new Icon(typeof(T), name): the name in T's namespace, in T's assembly
                        var owner = TypeOf(method, Producer(method, ins, 0));
                        // When the typeof argument cannot be traced, owner is null and every name
                        // is dropped rather than guessed.
                        foreach (var (name, site) in Strings(method, Producer(method, ins, 1), 0).Where(s => owner != null))
                            yield return new Lookup { Assembly = AssemblyOf(owner, method), Key = owner.Namespace + "." + name, Site = Where(site) };
                    }
                    if (!(ins.Operand is MethodReference callee) || callee.Name != "GetManifestResourceStream"
                        || callee.DeclaringType.FullName != "System.Reflection.Assembly") continue;
                    // Argument 0 is the Assembly instance the call is made on.
                    var assembly = AssemblyFrom(method, Producer(method, ins, 0));
                    // The one-argument form takes the full manifest name as written.
                    if (callee.Parameters.Count == 1)
                    {
                        foreach (var (name, site) in Strings(method, Producer(method, ins, 1), 0).Where(s => IsUsed(s.Item2)))
                            yield return new Lookup { Assembly = assembly, Key = name, Site = Where(site) };
                    }
                    else if (callee.Parameters.Count == 2 && IsUsed(method))
                    {
                        // GetManifestResourceStream(typeof(T), name): the name in T's namespace
                        var type = TypeOf(method, Producer(method, ins, 1));
                        foreach (var (name, site) in Strings(method, Producer(method, ins, 2), 0).Where(s => type != null && IsUsed(s.Item2)))
                            yield return new Lookup { Assembly = assembly, Key = type.Namespace + "." + name, Site = Where(site) };
                    }
                }
            }

            public IEnumerable<Lookup> ComponentUris()
            {
                foreach (var (method, ins) in Instructions())
                {
                    if (ins.OpCode != OpCodes.Ldstr || !IsUsed(method)) continue;
                    var m = Regex.Match((string)ins.Operand, @"^(?:pack://application:,,,)?/?([^/;{}]+);component/([^{}]+)$");
                    if (m.Success)
                        yield return new Lookup { Assembly = m.Groups[1].Value, Key = m.Groups[2].Value, Site = Where(method) };
                }
            }

            // ---- following values through the IL ----

            List<(MethodDefinition, Instruction)> instructions;

            /// <summary>The calls, object creations and string loads of the suite's code (what the checks start from).</summary>
            List<(MethodDefinition, Instruction)> Instructions() => instructions ?? (instructions = (
                from asm in Assemblies
                from type in asm.MainModule.GetTypes()
                from method in type.Methods
                where method.HasBody
                from ins in method.Body.Instructions
                where ins.OpCode.FlowControl == FlowControl.Call || ins.OpCode == OpCodes.Ldstr
                select (method, ins)).ToList());

            /// <summary>The instruction that pushed argument <paramref name="argument"/> (0 = first pushed) of a call, in straight code.</summary>
            static Instruction Producer(MethodDefinition method, Instruction call, int argument)
            {
                // Stack slots to pass from the top. For call M(string, string), argument 0 starts
                // at 2: walking back over ldstr "b" (pushes 1, pops 0) lowers it to 1, and ldstr
                // "a" is returned.
                var depth = Pops(call) - argument;
                for (var p = call.Previous; p != null; p = p.Previous)
                {
                    var push = Pushes(p);
                    // A branch, return, throw or variable push ends straight code, and the trace
                    // gives up.
                    if (push < 0) return null;
                    if (depth <= push)
                    {
                        // A dup's value is whatever it copied, so the trace continues from the
                        // instruction before it.
                        return p.OpCode == OpCodes.Dup ? Producer(method, p, 0) : p;
                    }
                    var pop = Pops(p);
                    // An unknown pop count makes the depth unknown, so the trace gives up.
                    if (pop < 0) return null;
                    depth += pop - push;
                }
                // Reached the start of the method without finding the value.
                return null;
            }

            static int Pops(Instruction ins)
            {
                // A method call pops its parameters plus the instance, except newobj, which
                // creates the instance rather than taking it.
                if (ins.Operand is MethodReference m && (ins.OpCode.FlowControl == FlowControl.Call))
                    return m.Parameters.Count + (m.HasThis && ins.OpCode != OpCodes.Newobj ? 1 : 0);
                switch (ins.OpCode.StackBehaviourPop)
                {
                    case StackBehaviour.Pop0: return 0;
                    case StackBehaviour.Pop1: case StackBehaviour.Popi: case StackBehaviour.Popref: return 1;
                    case StackBehaviour.Pop1_pop1: case StackBehaviour.Popi_pop1: case StackBehaviour.Popi_popi: case StackBehaviour.Popi_popi8:
                    case StackBehaviour.Popi_popr4: case StackBehaviour.Popi_popr8: case StackBehaviour.Popref_pop1: case StackBehaviour.Popref_popi: return 2;
                    case StackBehaviour.Popi_popi_popi: case StackBehaviour.Popref_popi_popi: case StackBehaviour.Popref_popi_popi8:
                    case StackBehaviour.Popref_popi_popr4: case StackBehaviour.Popref_popi_popr8: case StackBehaviour.Popref_popi_popref: return 3;
                    // Variable pops and any other behaviour are reported as unknown.
                    default: return -1;
                }
            }

            static int Pushes(Instruction ins)
            {
                // Instructions that leave straight code stop the backward walk.
                if (ins.OpCode.FlowControl == FlowControl.Branch || ins.OpCode.FlowControl == FlowControl.Cond_Branch
                    || ins.OpCode.FlowControl == FlowControl.Return || ins.OpCode.FlowControl == FlowControl.Throw) return -1;
                if (ins.Operand is MethodReference m && ins.OpCode.FlowControl == FlowControl.Call)
                    return ins.OpCode == OpCodes.Newobj || m.ReturnType.FullName != "System.Void" ? 1 : 0;
                switch (ins.OpCode.StackBehaviourPush)
                {
                    case StackBehaviour.Push0: return 0;
                    // Only dup pushes two values.
                    case StackBehaviour.Push1_push1: return 2;
                    // A variable push without a method operand cannot be counted.
                    case StackBehaviour.Varpush: return -1;
                    default: return 1;
                }
            }

            /// <summary>The string values an instruction pushes, each with the method whose code names it (a parameter is
            /// followed to the method's call sites).</summary>
            IEnumerable<(string, MethodDefinition)> Strings(MethodDefinition method, Instruction p, int hops)
            {
                // Hop limit so cycles through locals, fields or callers end.
                if (p == null || hops > 4) yield break;
                if (p.OpCode == OpCodes.Ldstr)
                {
                    yield return ((string)p.Operand, method);
                }
                else if (p.Operand is MethodReference m && m.Name == "get_FullName" && m.DeclaringType.FullName == "System.Type")
                {
                    // typeof(T).FullName is recorded as T's name with nested types spelled as
                    // reflection spells them.
                    var type = TypeOf(method, Producer(method, p, 0));
                    if (type != null) yield return (ClrName(type), method);
                }
                else if (Parameter(method, p) is int index && hops < 2)
                {
                    if (!callSites.TryGetValue(method, out var sites)) yield break;
                    foreach (var site in sites)
                    {
                        var caller = siteOwner[site];
                        // The callee's parameter i sits at argument i + 1 at an instance call,
                        // because the instance is pushed first; a newobj site pushes no instance.
                        // Example: instance Load(string name) has name as index 0, which is
                        // argument 1 at the call.
                        foreach (var s in Strings(caller, Producer(caller, site, index + (method.HasThis && site.OpCode != OpCodes.Newobj ? 1 : 0)), hops + 1))
                            yield return s;
                    }
                }
                else
                {
                    // A local's value is every value stored into it anywhere in the method; they
                    // are listed before recursing.
                    foreach (var stored in Stored(method, p).ToList())
                        foreach (var s in Strings(method, stored, hops + 1))
                            yield return s;
                }
            }

            /// <summary>The parameter index an ldarg loads, or null.</summary>
            static int? Parameter(MethodDefinition method, Instruction p)
            {
                int arg;
                if (p.OpCode == OpCodes.Ldarg_0) arg = 0;
                else if (p.OpCode == OpCodes.Ldarg_1) arg = 1;
                else if (p.OpCode == OpCodes.Ldarg_2) arg = 2;
                else if (p.OpCode == OpCodes.Ldarg_3) arg = 3;
                else if (p.Operand is ParameterDefinition pd && (p.OpCode == OpCodes.Ldarg_S || p.OpCode == OpCodes.Ldarg)) return pd.Index;
                else return null;
                // ldarg numbering counts the instance as 0 in an instance method, so 1 is
                // subtracted; ldarg.0 there loads the instance and yields null.
                arg -= method.HasThis ? 1 : 0;
                return arg >= 0 ? arg : (int?)null;
            }

            /// <summary>typeof(T): ldtoken T; call Type.GetTypeFromHandle.</summary>
            static TypeReference TypeOf(MethodDefinition method, Instruction p)
            {
                // In IL, typeof(T) is ldtoken T followed by GetTypeFromHandle; the token
                // instruction's operand is the type.
                if (p?.Operand is MethodReference m && m.Name == "GetTypeFromHandle")
                    return Producer(method, p, 0)?.Operand as TypeReference;
                return null;
            }

            /// <summary>
            /// Cecil separates nested types with '/', reflection with '+': "Ns.Outer/Inner" becomes
            /// "Ns.Outer+Inner".
            /// </summary>
            static string ClrName(TypeReference type) => type.FullName.Replace('/', '+');

            /// <summary>
            /// A type from another assembly is credited to that assembly; one defined in the same
            /// module to the context's own assembly.
            /// </summary>
            string AssemblyOf(TypeReference type, MethodDefinition context) =>
                type.Scope is AssemblyNameReference reference ? reference.Name : context.Module.Assembly.Name.Name;

            /// <summary>The assembly an instruction pushes: typeof(T).Assembly is T's; anything else the code's own.</summary>
            string AssemblyFrom(MethodDefinition method, Instruction p)
            {
                if (p?.Operand is MethodReference m && m.Name == "get_Assembly")
                {
                    var type = TypeOf(method, Producer(method, p, 0));
                    if (type != null) return AssemblyOf(type, method);
                }
                // Any other pushed value, traced or not, counts as the method's own assembly.
                return method.Module.Assembly.Name.Name;
            }

            /// <summary>The string tables (assembly, base name) a ResourceManager value comes from.</summary>
            IEnumerable<(string, string)> Tables(MethodDefinition method, Instruction p, int hops)
            {
                // Same hop limit as Strings.
                if (p == null || hops > 4) yield break;
                if (p.Operand is MethodReference m && p.OpCode == OpCodes.Newobj
                    && (m.DeclaringType.FullName == "System.Resources.ResourceManager" || m.DeclaringType.FullName == "System.ComponentModel.ComponentResourceManager"))
                {
                    // ResourceManager(typeof(T)) reads T's table in T's assembly, with T's name as
                    // the base name.
                    if (m.Parameters.Count == 1 && m.Parameters[0].ParameterType.FullName == "System.Type")
                    {
                        var type = TypeOf(method, Producer(method, p, 0));
                        if (type != null) yield return (AssemblyOf(type, method), ClrName(type));
                    }
                    else if (m.Parameters.Count >= 2 && m.Parameters[0].ParameterType.FullName == "System.String")
                    {
                        // In the string-and-assembly form, the assembly is argument 1; the base
                        // name is traced from hop 2, so parameters are not followed for it.
                        var assembly = AssemblyFrom(method, Producer(method, p, 1));
                        foreach (var (baseName, _) in Strings(method, Producer(method, p, 0), 2))
                            yield return (assembly, baseName);
                    }
                }
                else if (p.Operand is FieldReference f && (p.OpCode == OpCodes.Ldsfld || p.OpCode == OpCodes.Ldfld))
                {
                    // Null for a field outside the suite, which ends the trace.
                    var field = Resolve(f, f.Resolve);
                    if (field == null) yield break;
                    // Every store to a field of that name in any method of the declaring type. For
                    // stfld the stored value is argument 1, after the object.
                    foreach (var owner in field.DeclaringType.Methods.Where(x => x.HasBody))
                        foreach (var store in owner.Body.Instructions.Where(i => (i.OpCode == OpCodes.Stsfld || i.OpCode == OpCodes.Stfld) && (i.Operand as FieldReference)?.Name == field.Name))
                            foreach (var t in Tables(owner, Producer(owner, store, store.OpCode == OpCodes.Stfld ? 1 : 0), hops + 1))
                                yield return t;
                }
                else if (p.Operand is MethodReference getter && getter.Name.StartsWith("get_") && getter.Parameters.Count == 0)
                {
                    // Follows the values each return of the getter hands back.
                    var body = Resolve(getter, getter.Resolve);
                    if (body == null || !body.HasBody) yield break;
                    foreach (var ret in body.Body.Instructions.Where(i => i.OpCode == OpCodes.Ret))
                        foreach (var t in Tables(body, Producer(body, ret, 0), hops + 1))
                            yield return t;
                }
                else
                {
                    // Otherwise only locals are followed; any other instruction yields no table.
                    foreach (var stored in Stored(method, p))
                        foreach (var t in Tables(method, stored, hops + 1))
                            yield return t;
                }
            }

            /// <summary>For an ldloc: the instructions whose values the method stores in that local.</summary>
            static IEnumerable<Instruction> Stored(MethodDefinition method, Instruction p)
            {
                // Only local loads are traced; any other instruction yields nothing.
                if (!IsLoc(p, Code.Ldloc_0, Code.Ldloc_3, Code.Ldloc_S, Code.Ldloc)) yield break;
                foreach (var store in method.Body.Instructions.Where(i => IsLoc(i, Code.Stloc_0, Code.Stloc_3, Code.Stloc_S, Code.Stloc) && Local(i) == Local(p)))
                    yield return Producer(method, store, 0);
            }

            /// <summary>
            /// The numbered short forms are contiguous in Cecil's Code enum, so one range covers _0
            /// to _3.
            /// </summary>
            static bool IsLoc(Instruction i, Code first, Code last, Code shortForm, Code longForm) =>
                i.OpCode.Code >= first && i.OpCode.Code <= last || i.OpCode.Code == shortForm || i.OpCode.Code == longForm;

            /// <summary>
            /// The numbered forms carry no operand; the others carry the variable, whose Index is
            /// the slot.
            /// </summary>
            static int Local(Instruction i)
            {
                switch (i.OpCode.Code)
                {
                    case Code.Ldloc_0: case Code.Stloc_0: return 0;
                    case Code.Ldloc_1: case Code.Stloc_1: return 1;
                    case Code.Ldloc_2: case Code.Stloc_2: return 2;
                    case Code.Ldloc_3: case Code.Stloc_3: return 3;
                    default: return ((VariableDefinition)i.Operand).Index;
                }
            }

            // ---- which code is used ----

            /// <summary>
            /// Generated string-table classes (a Designer class or a Lang class: a type holding a static ResourceManager)
            /// are used only where something used calls them (or a view names them, x:Static); all other code counts as used.
            /// </summary>
            bool IsUsed(MethodDefinition method) =>
                (!IsAccessorType(method.DeclaringType) || usedAccessors.Contains(method))
                // a private constructor nothing calls (a class of static members) never runs its field initialisers
                && !(method.IsConstructor && !method.IsStatic && method.IsPrivate && !callSites.ContainsKey(method));

            /// <summary>
            /// A string-table class is recognised by a static ResourceManager field or a static
            /// property getter of that type.
            /// </summary>
            static bool IsAccessorType(TypeDefinition type) =>
                type.Fields.Any(f => f.IsStatic && f.FieldType.FullName == "System.Resources.ResourceManager")
                || type.Properties.Any(p => p.GetMethod != null && p.GetMethod.IsStatic && p.PropertyType.FullName == "System.Resources.ResourceManager");

            void IndexCalls()
            {
                var edges = new List<(MethodDefinition, MethodDefinition)>();
                foreach (var (method, ins) in Instructions())
                {
                    // String loads carry no method operand and add no edges.
                    if (!(ins.Operand is MethodReference reference)) continue;
                    var callee = Resolve(reference, reference.Resolve);
                    // Callees outside the suite are skipped, and so is recursion, so a method
                    // never counts as its own caller.
                    if (callee == null || callee == method) continue;
                    if (!callSites.TryGetValue(callee, out var sites)) callSites[callee] = sites = new List<Instruction>();
                    sites.Add(ins);
                    siteOwner[ins] = method;
                    // Edges are kept only into string-table classes, the one place where
                    // reachability has to be proven.
                    if (IsAccessorType(callee.DeclaringType)) edges.Add((method, callee));
                }
                // Seeds with getters a view names as "Type.Property", matched by the type's simple
                // name.
                foreach (var type in Assemblies.SelectMany(a => a.MainModule.GetTypes()).Where(IsAccessorType))
                    foreach (var getter in type.Properties.Where(p => p.GetMethod != null && bamlMembers.Contains(type.Name + "." + p.Name)))
                        usedAccessors.Add(getter.GetMethod);
                // Repeats until nothing is added. Example: Form.Init calls Strings.get_Title. Pass
                // one adds get_Title and then Strings' static constructor; pass two adds what
                // get_Title calls, such as get_ResourceManager; pass three adds nothing and stops.
                // The set only grows, so the loop ends.
                for (var changed = true; changed;)
                {
                    changed = false;
                    foreach (var (caller, callee) in edges)
                        if (IsUsed(caller) && usedAccessors.Add(callee)) changed = true;
                    // A type's static constructor runs before its static members are used, so it
                    // counts as used once any member of its type does.
                    foreach (var type in usedAccessors.Select(m => m.DeclaringType).Distinct().ToList())
                        foreach (var cctor in type.Methods.Where(m => m.IsConstructor && m.IsStatic))
                            if (usedAccessors.Add(cctor)) changed = true;
                }
            }

            /// <summary>
            /// The site text in reports, for example "Ns.Form1::InitializeComponent".
            /// </summary>
            static string Where(MethodDefinition method) => method.DeclaringType.FullName + "::" + method.Name;

            /// <summary>The definition of a suite method, type or field a reference names (null outside the suite).</summary>
            T Resolve<T>(MemberReference reference, Func<T> resolve) where T : class
            {
                // A type's own scope, or for a member its declaring type's scope; a module scope
                // means the same assembly.
                var scope = (reference as TypeReference ?? reference.DeclaringType)?.Scope;
                var name = scope is ModuleDefinition module ? module.Assembly.Name.Name : (scope as AssemblyNameReference)?.Name;
                // Only suite assemblies are resolved, which keeps resolution from loading
                // framework assemblies.
                if (name == null || !byName.ContainsKey(name)) return null;
                // An unresolvable reference is treated like one outside the suite.
                try { return resolve(); } catch (AssemblyResolutionException) { return null; }
            }
        }

        /// <summary>Resolves the suite's assemblies to the definitions read here, so that resolved members are the same objects.</summary>
        class SuiteResolver : DefaultAssemblyResolver
        {
            /// <summary>
            /// The same dictionary object as Suite's byName, so it sees assemblies as they are
            /// read.
            /// </summary>
            readonly Dictionary<string, AssemblyDefinition> known;

            public SuiteResolver(Dictionary<string, AssemblyDefinition> known)
            {
                this.known = known;
            }

            /// <summary>
            /// Any other name falls back to the default search, which includes the output folder
            /// Suite adds.
            /// </summary>
            public override AssemblyDefinition Resolve(AssemblyNameReference name) =>
                known.TryGetValue(name.Name, out var asm) ? asm : base.Resolve(name);
        }
    }
}
