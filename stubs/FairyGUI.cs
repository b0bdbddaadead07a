// Stand-in for the FairyGUI UI library: a package is read from Resources/<path>.xml, whose
// component, image and text elements (name and y attributes) become a fresh tree of GObjects.
// Nothing is drawn; touches are delivered by calling an EventListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FairyGUI
{
    public delegate void EventCallback0();

    public enum RelationType { Size }

    public class EventListener
    {
        readonly List<EventCallback0> callbacks = new List<EventCallback0>();
        public void Add(EventCallback0 callback) => callbacks.Add(callback);
        /// <summary>Delivers the event to every callback, as a touch would.</summary>
        public void Call() => callbacks.ToList().ForEach(c => c());
    }

    public class GObject
    {
        public string name;
        public bool visible = true;
        public float y;
        public float width, height;
        public EventListener onTouchBegin { get; } = new EventListener();
        public EventListener onTouchEnd { get; } = new EventListener();
        public GComponent asCom => this as GComponent;
        public GImage asImage => this as GImage;
        public GTextField asTextField => this as GTextField;
        public void SetSize(float width, float height) { this.width = width; this.height = height; }
        /// <summary>
        /// This stub ignores the relation entirely. In FairyGUI, a Size relation makes this object
        /// follow changes in the target's size.
        /// </summary>
        public void AddRelation(GObject target, RelationType relationType) { }
    }

    public class GComponent : GObject
    {
        readonly List<GObject> children = new List<GObject>();
        public GObject AddChild(GObject child)
        {
            children.Add(child);
            return child;
        }
        public GObject GetChild(string name) => children.FirstOrDefault(c => c.name == name);
        public void RemoveChildren() => children.Clear();
    }

    public class GImage : GObject { }
    public class GList : GComponent { }
    public class GTextField : GObject
    {
        public string text = "";
    }

    public class GRoot : GComponent
    {
        static GRoot root;
        public static GRoot inst => root ??= new GRoot();
        /// <summary>
        /// This stub just sizes the root to the design resolution, with no scaling. FairyGUI
        /// instead scales content by the ratio of the screen to the design resolution.
        /// </summary>
        public void SetContentScaleFactor(int designResolutionX, int designResolutionY) => SetSize(designResolutionX, designResolutionY);
    }

    public class UIPackage
    {
        static readonly Dictionary<string, XElement> packages = new Dictionary<string, XElement>();

        public static UIPackage AddPackage(string assetPath)
        {
            XElement root = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", assetPath + ".xml"));
            packages[(string)root.Attribute("name")] = root;
            return new UIPackage();
        }

        public static GObject CreateObject(string pkgName, string resName) =>
            Build(packages[pkgName].Elements("component").First(e => (string)e.Attribute("name") == resName));

        static GObject Build(XElement e)
        {
            GObject obj = e.Name.LocalName switch
            {
                "image" => new GImage(),
                "text" => new GTextField(),
                _ => new GComponent()
            };
            obj.name = (string)e.Attribute("name");
            obj.y = (float?)e.Attribute("y") ?? 0;
            foreach (XElement child in e.Elements()) ((GComponent)obj).AddChild(Build(child));
            return obj;
        }
    }
}
