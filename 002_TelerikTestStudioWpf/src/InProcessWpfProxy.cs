/*
 * Lets automation calls run directly against the WPF visual tree in the same process by forwarding
 * them to a ClientServices instance built over a TechSpecific helper for the recording window's
 * handle. Most members that take a peer or reference first call EnsureReferencePath on it, then
 * hand it to the services object. Results are reshaped into what the caller expects: rectangles
 * become RectangleF, visibility is mapped by enum name, and property lists are parsed into a
 * dictionary. Property values and method results go through ObjectToString and ObjectFromString so
 * they take the same shape a serialized channel would give. The visual-tree overloads that take a
 * hash return null when the freshly serialized tree hashes to the same value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Security.Permissions;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Threading;

using ArtOfTest.WebAii.Xaml;

using Telerik.TestingFramework.WpfExtension;
using Telerik.TestingFramework.XamlExtension;

namespace Telerik.TestStudio.Wpf
{
    /// <summary>
    /// This class allows us to use our <see cref="ClientServices"/> in an in-process scenario,
    /// without using a socket and communicating via a proxy. It is compiled inside the integration project so
    /// that it can reference the Test Studio specific WPF integration items
    /// </summary>
    internal class InProcessWpfProxy : ArtOfTest.WebAii.Silverlight.ICommunicationProxy
    {
        #region [   FIELDS   ]

        /// <summary>
        /// The recording window, returned as Application and cast to VisualTreeHost to reach the
        /// window handle used at construction and in DetachApp.
        /// </summary>
        private RecordingWindow _window;
        /// <summary>
        /// Created from the window handle and shared with _services; ObjectToString also uses it
        /// directly to run peer conversion on an element's own dispatcher.
        /// </summary>
        private TechSpecific _techSpecific;
        /// <summary>
        /// Does the real work for every interface member; the methods here only prepare references
        /// and convert results.
        /// </summary>
        private ClientServices _services;

        #endregion

        #region [   CTOR   ]

        internal InProcessWpfProxy(RecordingWindow window)
        {
            _window = window;
            // The cast throws InvalidCastException here if the window is not a VisualTreeHost;
            // TechSpecific must exist before ClientServices because it is passed into its
            // constructor.
            _techSpecific = new TechSpecific(((VisualTreeHost)_window).Window.Handle);
            _services = new ClientServices(_techSpecific);
        }
        #endregion

        #region ICommunicationProxy Members

        public void SetProperty(ArtOfTest.WebAii.Silverlight.AutomationProperty property, ArtOfTest.WebAii.Silverlight.IAutomationPeer peer, object value)
        {
            // Each peer-based call prepares the reference with EnsureReferencePath before the
            // services resolve it against the live tree.
            peer.Reference.EnsureReferencePath();
            // the _services class will automatically marshall the call to the correct thread
            _services.SetRealProperty(peer.Reference, property, value);
        }

        public object GetProperty(ArtOfTest.WebAii.Silverlight.AutomationProperty property, ArtOfTest.WebAii.Silverlight.IAutomationPeer peer)
        {
            peer.Reference.EnsureReferencePath();
            // the _services class will automatically marshall the call to the correct thread
            object real = _services.GetRealProperty(peer.Reference, property);

            // Conversion only runs when the value is non-null and its runtime type differs from
            // the declared type; otherwise the raw value returns at the end. For example, a boxed
            // 5 reports Int32, not Nullable<Int32>, so it enters this branch and becomes 5 through
            // Int32.Parse.
            if (real != null && !property.Type.Equals(real.GetType()))
            {
                // convert to the designer peer type because the real type can be different.
                // E.g. for the property Height w/ a value 'NaN' the type is Double but the designer type is Nullable<Double>
                if (property.IsAutomationPeer())
                {
                    string serialized;
                    Type realType = property.Type;

                    // An abstract declared peer type cannot be instantiated, so MapRealType picks
                    // a concrete peer type from the real object's runtime type; otherwise
                    // ObjectToString builds the peer, converting on the element's dispatcher if
                    // needed.
                    if (property.Type.IsAbstract)
                    {
                        realType = ArtOfTest.WebAii.Silverlight.ObjectConverter.MapRealType(real.GetType());
                        var peerObj = Activator.CreateInstance(realType) as ArtOfTest.WebAii.Silverlight.IAutomationPeer;
                        ((ArtOfTest.WebAii.Silverlight.IPeerConverter)peerObj).FromRealObject(real);
                        serialized = peerObj.Serialize();
                    }
                    else
                    {
                        serialized = ObjectToString(real, true, property.Type);
                    }

                    // a list automation peer is not deserialized into a an AutomationPeer object, it is returned as collection of peers
                    if (property.Type.Name.Equals("List`1", StringComparison.Ordinal))
                    {
                        // Lists come back as a plain collection of peers and get no reference
                        // attached, unlike the single-peer path below.
                        return ArtOfTest.WebAii.Silverlight.ObjectSerializer.Deserialize(property.Type, serialized);
                    }

                    // Deserialization uses the declared type even when the string was produced
                    // from a concrete mapped type.
                    var obj = (ArtOfTest.WebAii.Silverlight.IAutomationPeer)ArtOfTest.WebAii.Silverlight.ObjectSerializer.Deserialize(property.Type, serialized);

                    // clone the current reference and append the requested property
                    // fill out the peer's 'membership' data
                    if (obj != null)
                    {
                        // The returned peer's reference is the parent's reference plus this
                        // property, so later calls on the new peer resolve through the element it
                        // was read from.
                        obj.Reference = peer.Reference.Clone();
                        obj.Reference.AppendProperty(property);
                    }
                    return obj;
                }

                // Non-peer values are rebuilt from their string form in the declared type, using
                // the same branch order as ObjectFromString.
                string asString = real.ToString();

                if (property.Type.IsEnum)
                {
                    // An enum's ToString gives its member name, so this works when both enums
                    // share names; Enum.Parse throws ArgumentException on an unknown name.
                    return Enum.Parse(property.Type, asString);
                }

                if (property.Type == typeof(Nullable<Boolean>))
                {
                    // The literal "null" in any case yields null; other text goes to
                    // Boolean.Parse, which accepts "True" or "false".
                    return ("null".Equals(asString, StringComparison.OrdinalIgnoreCase)) ? (Nullable<Boolean>)null : Boolean.Parse(asString);
                }
                if (property.Type == typeof(Nullable<Int32>))
                {
                    return ("null".Equals(asString, StringComparison.OrdinalIgnoreCase)) ? (Nullable<Int32>)null : Int32.Parse(asString);
                }
                if (property.Type == typeof(Nullable<DateTime>))
                {
                    return ("null".Equals(asString, StringComparison.OrdinalIgnoreCase)) ? (Nullable<DateTime>)null : DateTime.Parse(asString);
                }

                // Fallback for other declared types, e.g. a real Single 1.5 becomes "1.5" and then
                // the Double 1.5.
                return Convert.ChangeType(asString, property.Type);
            }
            return real;
        }

        public object InvokeMethod(ArtOfTest.WebAii.Silverlight.AutomationMethod method, ArtOfTest.WebAii.Silverlight.IAutomationPeer peer)
        {
            peer.Reference.EnsureReferencePath();

            // invoke our internal services, which will marshall the call to the UI thread if necessary
            var invokeResult = _services.InvokeMethod(peer.Reference, method);

            // serialize it we want to be exactly as in the case of a sockets communication. Using a non-serialized object
            // might bring some problems, like trying to replay an object through an XPath and so on
            var serialized = ObjectToString(invokeResult, method.ReturnsAutomationPeer(), method.ReturnType);

            // Turns the string back into a typed value; a null result serializes to null and comes
            // back as null.
            return ObjectFromString(serialized, method.ReturnsAutomationPeer(), method.ReturnType);
        }

        public string GetVisualTree(string startAt)
        {
            // Returns the whole serialized tree from the services object.
            return _services.SerializeVisualTree();
        }

        public string GetVisualTree(string startAt, string hash)
        {
            string serialized = _services.SerializeVisualTree();

            // check if the hash is the same as what we got
            if (ClientProcessor.GetHash(serialized).Equals(hash))
            {
                return null;
            }

            return serialized;
        }

        public string GetVisualTree(ArtOfTest.WebAii.Silverlight.IAutomationPeer root)
        {
            root.Reference.EnsureReferencePath();
            return _services.SerializeVisualTree(root.Reference);
        }

        /// <summary>
        /// Same hash shortcut as above, but the tree is serialized from the given peer down.
        /// </summary>
        public string GetVisualTree(ArtOfTest.WebAii.Silverlight.IAutomationPeer root, string hash)
        {
            root.Reference.EnsureReferencePath();

            string serialized = _services.SerializeVisualTree(root.Reference);
            string newHash = ClientProcessor.GetHash(serialized);

            if (newHash.Equals(hash))
            {
                return null;
            }

            return serialized;
        }

        public string GetAllVisualTrees()
        {
            // Serializes every visual tree the services object knows about, with no hash check.
            return _services.SerializeAllVisualTrees();
        }

        public object GetRectangle(ArtOfTest.WebAii.Silverlight.IAutomationPeer peer)
        {
            peer.Reference.EnsureReferencePath();
            var rect = _services.GetRectangle(peer.Reference);
            // The services return double edges; they are narrowed to float for RectangleF.
            return new RectangleF((float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);
        }

        public object GetRectangle(ArtOfTest.WebAii.Silverlight.IAutomationPeer peer, ArtOfTest.WebAii.Silverlight.IAutomationPeer relativeTo)
        {
            peer.Reference.EnsureReferencePath();
            relativeTo.Reference.EnsureReferencePath();

            // Both references are prepared because the services resolve each one to measure the
            // peer relative to the other.
            var rect = _services.GetRectangle(peer.Reference, relativeTo.Reference);
            return new RectangleF((float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);
        }

        public void Highlight(ArtOfTest.WebAii.Silverlight.IAutomationPeer peer, bool clear)
        {
            peer.Reference.EnsureReferencePath();
            // The clear flag is passed through unchanged to the services.
            _services.Highlight(peer.Reference, clear);
        }

        public int GetPeerHashCode(ArtOfTest.WebAii.Silverlight.IAutomationPeer peer)
        {
            peer.Reference.EnsureReferencePath();
            // The hash comes from the live element, so two peers resolving to the same element get
            // the same value.
            return _services.GetHashCodeForElement(peer.Reference);
        }

        public void PublishKnownControlTypes(List<string> knownTypes)
        {
            // Every name is followed by a semicolon, e.g. ["Button","TextBox"] becomes
            // "Button;TextBox;", and an empty list becomes "".
            StringBuilder sb = new StringBuilder();

            foreach (string type in knownTypes)
            {
                sb.Append(type);
                sb.Append(";");
            }

            _services.SetKnownControlTypes(sb.ToString());
        }

        public string GetTextRecursive(ArtOfTest.WebAii.Silverlight.AutomationReference reference)
        {
            // Takes a bare reference rather than a peer, so it is prepared directly.
            reference.EnsureReferencePath();
            return _services.GetTextRecursive(reference);
        }

        public ArtOfTest.WebAii.Silverlight.UI.Visibility GetVisibility(ArtOfTest.WebAii.Silverlight.IAutomationPeer peer)
        {
            peer.Reference.EnsureReferencePath();
            // Maps the services' visibility value to the automation Visibility enum by member
            // name; Enum.Parse throws if a name has no match.
            return (ArtOfTest.WebAii.Silverlight.UI.Visibility)Enum.Parse(
                typeof(ArtOfTest.WebAii.Silverlight.UI.Visibility),
                _services.GetVisibility(peer.Reference).ToString());
        }

        public void ScrollToVisible(ArtOfTest.WebAii.Silverlight.IAutomationPeer peer)
        {
            peer.Reference.EnsureReferencePath();
            // Scrolling is recursive, so enclosing scrollable containers can be moved as well as
            // the nearest one.
            _services.RecursiveScrollToVisible(peer.Reference);
        }

        public Dictionary<string, string> GetProperties(ArtOfTest.WebAii.Silverlight.IAutomationPeer peer)
        {
            peer.Reference.EnsureReferencePath();
            // The services return the property list as one string, which the WPF proxy parser
            // splits into name and value pairs.
            string serializedList = _services.GetPropertyList(peer.Reference);
            return ArtOfTest.WebAii.Wpf.WpfProxy.ParsePropertyList(serializedList);
        }

        public ArtOfTest.WebAii.Silverlight.IApplication Application
        {
            // The recording window itself serves as the application object.
            get { return _window; }
        }

        public int GetVirtualizedViewportOffset(ArtOfTest.WebAii.Silverlight.IAutomationPeer virtualizingPanel)
        {
            virtualizingPanel.Reference.EnsureReferencePath();
            // The panel's reference is prepared like any other peer before the offset is read.
            return _services.GetVirtualizedViewportOffset(virtualizingPanel.Reference);
        }

        /// <summary>
        /// Disconnects the client registered for the recording window's handle.
        /// </summary>
        public void DetachApp(bool closeWindow)
        {
            // close the client
            WpfCommunication.DisconnectClient(((VisualTreeHost)_window).Window.Handle);
        }


        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Three cases: null stays null, peers and peer lists become their serialized peer form,
        /// and any other value becomes its ToString text.
        /// </summary>
        private string ObjectToString(object obj, bool isAutomationPeer, Type objType)
        {
            string returnVal;

            if (obj == null)
            {
                returnVal = null;
            }
            else if (isAutomationPeer)
            {
                // If it is a List of peers
                if (objType.Name.Equals("List`1", StringComparison.Ordinal))
                {
                    Type genericListType = typeof(List<>);

                    // replace list type w/ it's inner generic type
                    genericListType = genericListType.MakeGenericType(new Type[] { objType.GetGenericArguments()[0] });
                    var genericList = Activator.CreateInstance(genericListType) as IList;

                    // try to convert each item in the return list to a designer-type IV peer
                    var returnCollection = obj as IList;
                    // If the result is not an IList the empty list is serialized, so callers get
                    // an empty collection rather than null.
                    if (returnCollection != null)
                    {
                        foreach (var item in returnCollection)
                        {
                            // Mapping is done per item, so items of different runtime types in one
                            // list each get their own concrete peer type.
                            Type realType = objType.GetGenericArguments()[0];
                            if (realType.IsAbstract)
                            {
                                realType = ArtOfTest.WebAii.Silverlight.ObjectConverter.MapRealType(item.GetType());
                            }
                            var designerType = Activator.CreateInstance(realType) as ArtOfTest.WebAii.Silverlight.IAutomationPeer;
                            ((ArtOfTest.WebAii.Silverlight.IPeerConverter)designerType).FromRealObject(item);
                            genericList.Add(designerType);
                        }
                    }

                    returnVal = ArtOfTest.WebAii.Silverlight.ObjectSerializer.Serialize(genericListType, genericList);
                }
                else
                {
                    if (objType.IsAbstract)
                    {
                        objType = ArtOfTest.WebAii.Silverlight.ObjectConverter.MapRealType(obj.GetType());
                    }
                    var peer = Activator.CreateInstance(objType) as ArtOfTest.WebAii.Silverlight.IAutomationPeer;
                    // A DependencyObject owned by another thread must be read on its own
                    // dispatcher, so conversion is sent there; other objects, or ones already on
                    // the calling thread, are converted directly.
                    if (!(obj is DependencyObject) || ((DependencyObject)obj).Dispatcher.CheckAccess())
                    {
                        ((ArtOfTest.WebAii.Silverlight.IPeerConverter)peer).FromRealObject(obj);
                    }
                    else
                    {
                        _techSpecific.DispatcherInvoke(((DependencyObject)obj).Dispatcher, (Action)(() => ((ArtOfTest.WebAii.Silverlight.IPeerConverter)peer).FromRealObject(obj)), new object[0]);
                    }

                    // serialize the result
                    returnVal = peer.Serialize();
                }
            }
            else
            {
                returnVal = obj.ToString();
            }
            return returnVal;
        }

        /// <summary>
        /// Reverses ObjectToString: peers and peer lists are deserialized, enums and nullable types
        /// are parsed, and anything else goes through Convert.ChangeType.
        /// </summary>
        private object ObjectFromString(string objAsString, bool isAutomationPeer, Type objType)
        {
            object returnVal = null;

            // try converting to our peer type
            if (objAsString == null)
            {
                returnVal = null;
            }
            else if (isAutomationPeer)
            {
                // if it is a list of peers then return accordingly
                if (objType.Name.Equals("List`1", StringComparison.Ordinal))
                {
                    return ArtOfTest.WebAii.Silverlight.ObjectSerializer.Deserialize(
                        objType,
                        objAsString);
                }

                // The cast throws InvalidCastException if the deserialized object is not an
                // automation peer.
                returnVal = (ArtOfTest.WebAii.Silverlight.IAutomationPeer)ArtOfTest.WebAii.Silverlight.ObjectSerializer.Deserialize(
                    objType,
                    objAsString);
            }
            else if (objType.IsEnum)
            {
                returnVal = Enum.Parse(objType, objAsString);
            }
            else if (objType == typeof(Nullable<Boolean>))
            {
                returnVal = ("null".Equals(objAsString, StringComparison.OrdinalIgnoreCase)) ? (Nullable<Boolean>)null : Boolean.Parse(objAsString);
            }
            else if (objType == typeof(Nullable<Int32>))
            {
                returnVal = ("null".Equals(objAsString, StringComparison.OrdinalIgnoreCase)) ? (Nullable<Int32>)null : Int32.Parse(objAsString);
            }
            else if (objType == typeof(Nullable<DateTime>))
            {
                returnVal = ("null".Equals(objAsString, StringComparison.OrdinalIgnoreCase)) ? (Nullable<DateTime>)null : DateTime.Parse(objAsString);
            }
            else
            {
                // Fallback for plain types, e.g. "42" with a declared Int32 becomes 42.
                returnVal = Convert.ChangeType(objAsString, objType);
            }
            return returnVal;
        }
        #endregion
    }
}
