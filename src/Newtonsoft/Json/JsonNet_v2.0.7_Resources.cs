/*
 * Collects the shared enums, small interfaces and delegates of a JSON serialization library across
 * its namespaces, with no executable code. The enums choose serializer behaviour such as
 * formatting, null and default value handling, reference preservation, loop handling, type names
 * and date modes. The interfaces are contracts other types implement: contract resolution, getting
 * and setting values on a target, line info, XML declarations and elements, wrapped collections
 * and change notification. The delegates type the callbacks for object construction, creators,
 * method calls, and validation or collection events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json
{
    public enum ConstructorHandling
    { 
        Default, 
        AllowNonPublicDefaultConstructor
    }

    /// <summary>
    /// Values are implicit: Include 0, Ignore 1, Populate 2, IgnoreAndPopulate 3. Since 3 equals
    /// Ignore | Populate, a flag test for either Ignore or Populate also matches IgnoreAndPopulate.
    /// </summary>
    [Flags]
    public enum DefaultValueHandling
    { 
		Include, 
		Ignore, 
		Populate, 
		IgnoreAndPopulate
    }

    public enum Formatting
    {
        None,
        Indented
    }

    public interface IJsonLineInfo
    {
		bool HasLineInfo();

        int LineNumber { get; }

        int LinePosition { get; }
    }
        
    public enum MemberSerialization
    {
        OptOut,
        OptIn
    }
	
    public enum MissingMemberHandling
    {
        Ignore, 
		Error
    }

    public enum NullValueHandling
    {
        Include, 
		Ignore
    }

    public enum ObjectCreationHandling
    { 
        Auto, 
		Reuse, 
		Replace
    }

    /// <summary>
    /// Values are implicit: None 0, Objects 1, Arrays 2, All 3. All therefore equals Objects |
    /// Arrays, so a flag test for either one matches All.
    /// </summary>
    [Flags]
    public enum PreserveReferencesHandling
    {
		None, 
		Objects, 
		Arrays,
		All
    }

    public enum ReferenceLoopHandling
    {
        Error,
        Ignore,
        Serialize
    }

    public enum Required
    {
		Default, 
		AllowNull,
		Always
    }
	
	/// <summary>
	/// All is 3 and covers only Objects and Arrays. Auto is 4, so All &amp; Auto is 0, and Auto
	/// must be set on its own.
	/// </summary>
	[Flags]
    public enum TypeNameHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        Auto = 4,
		All = Objects | Arrays
	}
}

namespace Newtonsoft.Json.Converters
{
	internal interface IXmlDeclaration : IXmlNode
	{
		string Version { get; }
		string Encoding { get; set; }
		string Standalone { get; set; }
	}

	internal interface IXmlElement : IXmlNode
	{
		void SetAttributeNode(IXmlNode attribute);
		string GetPrefixOfNamespace(string namespaceURI);
	}
    
    public enum JsonDateTimeSerializationMode
    {
        Local,
        Utc,
        Unspecified,
        RoundtripKind
    }
}

namespace Newtonsoft.Json.Linq
{
    /// <summary>
    /// Indexing by key returns another token enumerable, so key lookups can be chained.
    /// </summary>
    public interface IJEnumerable<T> : IEnumerable, IEnumerable<T> where T : JToken
    {
        IJEnumerable<JToken> this[object key] { get; }
    }
}

namespace Newtonsoft.Json.ObservableSupport
{
    public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);

    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }

    public interface INotifyPropertyChanging
    {
        event PropertyChangingEventHandler PropertyChanging;
    }

    public enum NotifyCollectionChangedAction
    {
        Add = 0,
        Remove = 1,
        Replace = 2,
        Move = 3,
        Reset = 4
    }

    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);

    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}

namespace Newtonsoft.Json.Schema
{
    public enum UndefinedSchemaIdHandling
    {
        None,
        UseTypeName,
        UseAssemblyQualifiedName,
    }

    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}

namespace Newtonsoft.Json.Serialization
{
    public interface IContractResolver
    {
        JsonContract ResolveContract(Type type);
    }

    internal interface IMetadataTypeAttribute
    {
        /// <summary>
        /// Gets the type of the metadata class.
        /// </summary>
        /// <value>The type of the metadata class.</value>
        Type MetadataClassType { get; }
    }

    /// <summary>
    /// Takes the target object on each call instead of holding it, so one provider can read and
    /// write the member on any instance.
    /// </summary>
    public interface IValueProvider
    {
        void SetValue(object target, object value);
        object GetValue(object target);
    }

    public delegate object ObjectConstructor<T>(params object[] args);
}

namespace Newtonsoft.Json.Utilities
{
    internal delegate T Creator<T>();

    public delegate object D1();

    internal interface IWrappedCollection : IEnumerable, IList, ICollection
    {
        object UnderlyingCollection { get; }
    }

    internal interface IWrappedDictionary : IEnumerable, ICollection, IDictionary
    {
        object UnderlyingDictionary { get; }
    }

    internal interface IWrappedList : IEnumerable, IList, ICollection
    {
        object UnderlyingList { get; }
    }

    internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
