using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace Zallavio.SearchEngine.Events
{
    /// <summary>The actions the engine and the search service raise to plug-ins.</summary>
    public enum ActionName
    {
        IsDocumentToBeIndexed,
        DocumentIndexed,
        GotSuggestionQueries,
        AfterPreviewTextRetrieved
    }

    /// <summary>What an action is about: the object concerned and the action's name.</summary>
    public class ActionData
    {
        public ActionData(object data, ActionName name)
        {
            Data = data;
            Name = name;
        }

        public object Data { get; }
        public ActionName Name { get; }
    }

    public class ActionEventArgs : EventArgs
    {
        public ActionEventArgs(ActionData actionData, Configuration configuration)
        {
            ActionData = actionData;
            Configuration = configuration;
        }

        public ActionData ActionData { get; }
        public Configuration Configuration { get; }
    }

    internal delegate void ActionEventHandler(object sender, ActionEventArgs e);

    /// <summary>
    /// One per index configuration: loads the plug-in assemblies of the index directory (its "plugins" folder) and
    /// passes each raised action to them. A plug-in is a public class with a public parameterless constructor and a
    /// public method <c>OnAction(object sender, ActionEventArgs e)</c>.
    /// </summary>
    public class CentralEventDispatcher
    {
        internal const string pluginDirectoryName = "plugins";
        private readonly ArrayList handlers = new ArrayList();
        private string loadedFrom;

        /// <summary>Whether the plug-ins of the index directory were loaded without problems.</summary>
        public bool Initialized { get; private set; } = true;

        /// <summary>What went wrong while loading the plug-ins ("" when nothing did).</summary>
        public string InitializationProblems { get; private set; } = "";

        internal void Initialize(Configuration configuration)
        {
            if (configuration.IndexDirectory == loadedFrom)
                return;
            loadedFrom = configuration.IndexDirectory;
            handlers.Clear();
            Initialized = true;
            InitializationProblems = "";
            string dir = loadedFrom == null ? null : Path.Combine(loadedFrom, pluginDirectoryName);
            if (dir == null || !Directory.Exists(dir))
                return;
            foreach (string file in Directory.GetFiles(dir, "*.dll"))
            {
                try
                {
                    foreach (Type type in Assembly.LoadFrom(file).GetExportedTypes())
                    {
                        MethodInfo onAction = type.GetMethod("OnAction", new Type[] { typeof(object), typeof(ActionEventArgs) });
                        if (onAction != null && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                            handlers.Add(Delegate.CreateDelegate(typeof(ActionEventHandler), onAction.IsStatic ? null : Activator.CreateInstance(type), onAction));
                    }
                }
                catch (Exception ex)
                {
                    Initialized = false;
                    InitializationProblems += Path.GetFileName(file) + ": " + ex.Message + Environment.NewLine;
                }
            }
        }

        internal void Raise(object sender, ActionEventArgs e)
        {
            foreach (ActionEventHandler handler in handlers)
                handler(sender, e);
        }
    }

    /// <summary>Raises actions through the dispatcher of a configuration.</summary>
    public class CentralizedInternalEventNotifier
    {
        private CentralEventDispatcher dispatcher;

        public void Register(CentralEventDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public void OnAction(object sender, ActionEventArgs e)
        {
            if (dispatcher != null)
                dispatcher.Raise(sender, e);
        }
    }
}
