/*
 * Resolves names through a chain of nested scopes. Each scope is built from a node: an attribute
 * supplies an optional function table, and named children supply tables for variables,
 * subroutines, labels and two further tables. Without a node, every table is undefined. Each
 * lookup except ResolveType starts at the current scope and follows parent links outward, so the
 * innermost match hides outer ones. The table-backed lookups release a failed probe result before
 * moving to the next scope.
 */
using System;
using Data.Parsing;
using Diagnostics2;
using Functions;
using Nodes;
using RecordModels;
using Runtime2;
using Scanning;
using Sources;
using StringTable;

namespace Scoping
{
    internal class Scope
    {
        /// <summary>
        /// Null unless the node's attribute yields an object, either directly or through a
        /// reference. ResolveFunction skips scopes where it is null.
        /// </summary>
        private FunctionTable functions;

        /// <summary>
        /// This and the following tables come from the node's children, or are Undefined without a
        /// node. Lookups search a table only when IsObject holds.
        /// </summary>
        private RecordModels.Argument variables;

        private RecordModels.Argument subroutines;

        private RecordModels.Argument auxiliaryTable;

        private RecordModels.Argument extraTable;

        private RecordModels.Argument labels;

        /// <summary>
        /// A null parent ends every outward search.
        /// </summary>
        private Scope parent;

        public Scope(ByteSource source, NodeSource node, Scope parentScope)
        {
            if (node != null)
            {
                functions = null;
                RecordModels.Argument entry;
                node.GetAttribute(StringLookup.GetString(-1480388985 ^ -1480435745), out entry);
                // A reference is resolved first, and a function table is built only if it leads to
                // an object.
                if (entry.IsReference())
                {
                    RecordModels.Argument resolved;
                    entry.Resolve(source, out resolved);
                    if (resolved.IsObject())
                    {
                        // The scan options come from the unresolved entry, not from the resolved
                        // value.
                        ScanOptions options = entry.GetOptions();
                        functions = new FunctionTable(source, ref options, resolved.AsObject());
                    }

                    // The resolved value is released whether or not it was an object. The entry
                    // itself is released after both branches.
                    resolved.Release();
                }
                else if (entry.IsObject())
                {
                    // A directly embedded object has no options, so a null options reference is
                    // passed.
                    ScanOptions noOptions = null;
                    functions = new FunctionTable(source, ref noOptions, entry.AsObject());
                }

                entry.Release();
                node.GetChild(StringLookup.GetString(23551301 << 6 ^ 1507199012), out variables);
                node.GetChild(StringLookup.GetString(1214096208 >> 3 ^ 151711004), out subroutines);
                node.GetChild(StringLookup.GetString(-613141462 ^ -613064188), out auxiliaryTable);
                node.GetChild(StringLookup.GetString(-1839416364 ^ 348014418 ^ -2031901432), out extraTable);
                node.GetChild(StringLookup.GetString(-1657443888 ^ -1657524112), out labels);
            }
            else
            {
                functions = null;
                variables = RecordModels.Argument.Undefined();
                subroutines = RecordModels.Argument.Undefined();
                auxiliaryTable = RecordModels.Argument.Undefined();
                extraTable = RecordModels.Argument.Undefined();
                labels = RecordModels.Argument.Undefined();
            }

            parent = parentScope;
        }

        /// <summary>
        /// Returns the first function found from this scope outward. After tracing the name, it
        /// returns null when no scope's table has it.
        /// </summary>
        internal ScanRecord ResolveFunction(string name)
        {
            ScanRecord record;
            Scope scope = this;
            for (; scope != null; scope = scope.parent)
            {
                if (scope.functions != null)
                {
                    if ((record = scope.functions.Find(name)) != null)
                        return record;
                }
            }

            TextHelpers.Trace(-1, StringLookup.GetString(1711170020 ^ 1711224914) + name, name);
            return null;
        }

        /// <summary>
        /// Stops at the first scope whose subroutines table yields the name. On a full miss, result
        /// is set to Undefined with no trace.
        /// </summary>
        internal void LookupSubroutine(string name, out Argument result)
        {
            for (Scope scope = this; scope != null; scope = scope.parent)
            {
                if (scope.subroutines.IsObject())
                {
                    if (!scope.subroutines.GetProperty(name, out result).IsFailure())
                    {
                        return;
                    }

                    // Each failed probe is released before result is reused for the next scope.
                    result.Release();
                }
            }

            result = RecordModels.Argument.Undefined();
        }

        /// <summary>
        /// If both an inner and an outer scope define the same name, the inner value is returned. A
        /// full miss traces the name and returns false.
        /// </summary>
        internal bool TryGetVariable(string name, ref RecordModels.Argument value)
        {
            for (Scope scope = this; scope != null; scope = scope.parent)
            {
                if (scope.variables.IsObject())
                {
                    if (!scope.variables.GetProperty(name, out value).IsFailure())
                        return true;
                    value.Release();
                }
            }

            TextHelpers.Trace(-1, StringLookup.GetString(919791143 ^ 919846899), name);
            return false;
        }

        /// <summary>
        /// Writes to the nearest scope whose variables table accepts the name. A full miss traces
        /// the name and returns false.
        /// </summary>
        internal bool TrySetVariable(string name, RecordModels.Argument value)
        {
            for (Scope scope = this; scope != null; scope = scope.parent)
            {
                if (scope.variables.IsObject())
                {
                    if (!scope.variables.SetProperty(name, out value).IsFailure())
                        return true;
                    value.Release();
                }
            }

            TextHelpers.Trace(-1, StringLookup.GetString(1023641437 >> 4 ^ 64053665),
                name);
            return false;
        }

        /// <summary>
        /// Type resolution is not supported here; this always throws.
        /// </summary>
        internal UnsupportedState ResolveType(string name)
        {
            throw new InvalidOperationException(StringLookup.GetString(320404693 << 3 ^ -1731758276));
        }

        /// <summary>
        /// Works like TryGetVariable but searches the labels tables.
        /// </summary>
        internal bool TryGetLabel(string name, ref RecordModels.Argument value)
        {
            for (Scope scope = this; scope != null; scope = scope.parent)
            {
                if (scope.labels.IsObject())
                {
                    if (!scope.labels.GetProperty(name, out value).IsFailure())
                    {
                        return true;
                    }

                    value.Release();
                }
            }

            TextHelpers.Trace(-1, StringLookup.GetString(-764832245 ^ 864566871 ^ -505351590),
                name);
            return false;
        }
    }
}
