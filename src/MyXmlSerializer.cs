/*
 * Writes an object graph to XML by reflection and reads it back. Each object becomes one element
 * with a type attribute. Arrays and List<T> add a length and one item child per element, and
 * enums, value types and strings add a value attribute. Other objects store value and string
 * fields as attributes and reference fields as child elements named after the field.
 * MyDeserializer reads the same shape and resolves only types registered through AddType or
 * assignable to one of them.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

public class MySerializer
{
  private XmlWriter mWriter;
  private StringBuilder mStringBuilder = new StringBuilder();
  public MySerializer()
  {
    // Output builds up in mStringBuilder and is complete only after FinalizeXml closes and flushes
    // the writer.
    mWriter = XmlWriter.Create(mStringBuilder);
    mWriter.WriteStartDocument();
  }
  private void SerializeChild(object obj, string elementName)
  {
    mWriter.WriteStartElement(elementName);
    // A null value becomes an element whose type is "null" and nothing else, which Deserialize
    // turns back into null.
    if (obj == null) {
      mWriter.WriteAttributeString("type", "null");
      mWriter.WriteEndElement();
      return;
    }
    Type type = obj.GetType();
    if (type.IsArray) {
      mWriter.WriteAttributeString("type", type.FullName);
      mWriter.WriteAttributeString("length", (obj as Array).Length.ToString());
      var arr = obj as IEnumerable;
      foreach (object sub in arr) {
        SerializeChild(sub, "item");
      }
    } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
      // Lists are tagged "List " plus the element type name; for example, a List<int> gets "List
      // System.Int32", and Deserialize detects it by that prefix.
      mWriter.WriteAttributeString("type", "List " + type.GetGenericArguments()[0].FullName);
      mWriter.WriteAttributeString("length", (obj as IList).Count.ToString());
      var arr = obj as IEnumerable;
      foreach (object sub in arr) {
        SerializeChild(sub, "item");
      }
    } else if (type.IsEnum) {
      mWriter.WriteAttributeString("type", type.FullName);
      mWriter.WriteAttributeString("value", obj.ToString());
    } else if (type.IsValueType) {
      mWriter.WriteAttributeString("type", type.FullName);
      mWriter.WriteAttributeString("value", obj.ToString());
    } else if (type == typeof(string)) {
      mWriter.WriteAttributeString("type", type.FullName);
      mWriter.WriteAttributeString("value", obj.ToString());
    } else {
      mWriter.WriteAttributeString("type", type.FullName);
      // GetFields() returns only public fields, so properties and non-public fields are not
      // written.
      var fields = obj.GetType().GetFields();
      foreach (var field in fields) {
        object val = field.GetValue(obj);
        if (val == null)
          continue;
        if (val.GetType().IsValueType || val.GetType() == typeof(string)) {
          // False booleans are left out, but the round trip still holds because a missing
          // attribute leaves the field at its default of false.
          if (val is bool && !(bool)val)
            continue;
          mWriter.WriteAttributeString(field.Name, val.ToString());
        }
      }
      // Reference fields are written in a second pass because every attribute has to be written
      // before the first child element starts.
      foreach (var field in fields) {
        object val = field.GetValue(obj);
        if (val == null)
          continue;
        if (!val.GetType().IsValueType && val.GetType() != typeof(string)) {
          SerializeChild(val, field.Name);
        }
      }
    }
    mWriter.WriteEndElement();
  }
  public void Serialize(object obj)
  {
    SerializeChild(obj, "root");
  }
  public string FinalizeXml()
  {
    mWriter.WriteEndDocument();
    mWriter.Flush();
    return mStringBuilder.ToString();
  }
  public static string SerializeObject(object obj)
  {
    var ser = new MySerializer();
    ser.Serialize(obj);
    return ser.FinalizeXml();
  }
}

public class MyDeserializer
{
  private XmlReader mReader;
  private Dictionary<string, Type> mTypeCache = new Dictionary<string, Type>();
  public MyDeserializer(string input)
  {
    this.mReader = XmlReader.Create(new StringReader(input));
    // Moves to the root element so that Deserialize can read its attributes straight away.
    NextStartElement();
  }
  public static T DeserializeObject<T>(string xml)
  {
    var deserializer = new MyDeserializer(xml);
    // Registering the target type, together with its field types through AddType, lets findType
    // accept them while reading.
    deserializer.AddType(typeof(T));
    return (T)deserializer.Deserialize();
  }
  public static T DeserializeObject<T>(string xml, Type[] addTypes)
  {
    var deserializer = new MyDeserializer(xml);
    deserializer.AddType(typeof(T));
    foreach (var typ in addTypes) {
      deserializer.AddType(typ);
    }
    return (T)deserializer.Deserialize();
  }
  /// <summary>
  /// Registers the type under its full name and then its public field types, using the element type
  /// for arrays and List&lt;T&gt;. Value types and types already registered stop the recursion, so
  /// types that refer to each other don't loop.
  /// </summary>
  public void AddType(Type typ)
  {
    if (mTypeCache.ContainsKey(typ.FullName))
      return;
    mTypeCache[typ.FullName] = typ;
    var fields = typ.GetFields();
    foreach (var field in fields) {
      if (field.FieldType.IsArray) {
        AddType(field.FieldType.GetElementType());
      } else if (field.FieldType.IsGenericType) {
        if (field.FieldType.GetGenericTypeDefinition() == typeof(List<>)) {
          AddType(field.FieldType.GetGenericArguments()[0]);
        }
      } else if (field.FieldType.IsValueType) {
        continue;
      } else {
        AddType(field.FieldType);
      }
    }
  }
  /// <summary>
  /// Skips text and other nodes; returns true at a start element and false at an end element, and
  /// throws if the input runs out.
  /// </summary>
  private bool NextStartElement()
  {
    for (;;) {
      if (!mReader.Read())
        throw new Exception("Unexpected EOF");
      var nt = mReader.NodeType;
      if (nt == XmlNodeType.Element)
        return true;
      if (nt == XmlNodeType.EndElement)
        return false;
    }
  }
  private XmlNodeType NextElement()
  {
    for (; ; ) {
      if (!mReader.Read())
        throw new Exception("Unexpected EOF");
      XmlNodeType nt = mReader.NodeType;
      if (nt == XmlNodeType.Element || nt == XmlNodeType.EndElement) {
        DebugLog("NextElement()=" + nt + " name=" + mReader.Name);
        return nt;
      }
    }
  }
  /// <summary>
  /// Expects the current element to close; a nested start element here is treated as an error.
  /// </summary>
  private bool NextEndElement()
  {
    for (;;) {
      if (!mReader.Read())
        throw new Exception("Unexpected EOF");
      XmlNodeType nt = mReader.NodeType;
      if (nt == XmlNodeType.Element)
        throw new Exception("Unexpected Element " + mReader.Name);
      if (nt == XmlNodeType.EndElement)
        return true;
    }
  }
  /// <summary>
  /// Handles only int, uint, bool, float, double, string and enums; any other type throws.
  /// </summary>
  private object ParseValueType(string v, Type typ)
  {
    if (v == null)
      return null;
    if (typ.IsEnum) {
      return Enum.Parse(typ, v);
    }
    if (typ == typeof(int)) {
      return int.Parse(v);
    } else if (typ == typeof(uint)) {
      return uint.Parse(v);
    } else if (typ == typeof(bool)) {
      return bool.Parse(v);
    } else if (typ == typeof(float)) {
      return float.Parse(v);
    } else if (typ == typeof(double)) {
      return double.Parse(v);
    } else if (typ == typeof(string)) {
      return v;
    }
    throw new Exception("Unable to ParseValueType " + typ);
  }
  /// <summary>
  /// Registered names win. Otherwise Type.GetType resolves the name, and the result is kept only if
  /// IsKnownType accepts it. A null result makes Deserialize return null for that element.
  /// </summary>
  private Type findType(string typstr)
  {
    Type ret = null;
    mTypeCache.TryGetValue(typstr, out ret);
    if (ret != null)
      return ret;
    ret = Type.GetType(typstr);
    if (ret != null && IsKnownType(ret))
      return ret;
    return null;
  }
  /// <summary>
  /// Arrays are judged by their element type, and primitives, enums and strings always pass. Any
  /// other type must equal or derive from a registered type other than object.
  /// </summary>
  private bool IsKnownType(Type typ)
  {
    if (typ.IsArray)
      return IsKnownType(typ.GetElementType());
    if (typ.IsPrimitive || typ.IsEnum || typ == typeof(string))
      return true;
    foreach (var known in mTypeCache.Values) {
      if (known != typeof(object) && known.IsAssignableFrom(typ))
        return true;
    }
    return false;
  }
  private void DebugLog(string s)
  {
  }
  public object Deserialize()
  {
    DebugLog("At=" + mReader.Name);
    string ts = mReader.GetAttribute("type");
    if (ts == "null")
      return null;
    // Substring(5) removes the "List " prefix and leaves the element type name.
    if (ts.StartsWith("List ")) {
      Type itemType = findType(ts.Substring(5).Trim());
      if (itemType == null)
        return null;
      var list = (IList)typeof(List<>).MakeGenericType(itemType).GetConstructor(Type.EmptyTypes).Invoke(null);
      int len = int.Parse(mReader.GetAttribute("length"));
      DebugLog("List length=" + len);
      // An empty list written as a self-closing element has no end tag to consume, so it returns
      // here.
      if (len == 0 && mReader.IsEmptyElement)
        return list;
      for (int i = 0; i < len; i++) {
        NextStartElement();
        list.Add(Deserialize());
      }
      NextEndElement();
      return list;
    }
    Type typ = findType(ts);
    if (typ == null)
      return null;
    if (typ.IsEnum) {
      object value = Enum.Parse(typ, mReader.GetAttribute("value"));
      if (mReader.IsEmptyElement)
        return value;
      NextEndElement();
      return value;
    }
    if (typ.IsValueType) {
      object value = ParseValueType(mReader.GetAttribute("value"), typ);
      if (mReader.IsEmptyElement)
        return value;
      NextEndElement();
      return value;
    }
    if (typ == typeof(string)) {
      object value = mReader.GetAttribute("value");
      if (mReader.IsEmptyElement)
        return value;
      NextEndElement();
      return value;
    }
    if (typ.IsArray) {
      int len = int.Parse(mReader.GetAttribute("length"));
      var arr = (Array)Activator.CreateInstance(typ, len);
      if (len == 0 && mReader.IsEmptyElement)
        return arr;
      for (int i = 0; i < len; i++) {
        NextStartElement();
        arr.SetValue(Deserialize(), i);
      }
      NextEndElement();
      return arr;
    }
    var ret = Activator.CreateInstance(typ);
    var fields = ret.GetType().GetFields();
    foreach (var field in fields) {
      if (field.FieldType.IsValueType) {
        string v = mReader.GetAttribute(field.Name);
        if (v != null) {
          field.SetValue(ret, ParseValueType(v, field.FieldType));
        }
      } else if (field.FieldType == typeof(string)) {
        string v = mReader.GetAttribute(field.Name);
        field.SetValue(ret, v);
      } else {
        // Reference field types are registered as they are met, so a child element typed as the
        // field's type, or as a subclass of it, can be resolved.
        AddType(field.FieldType);
      }
    }
    // A self-closing element has no children and no end tag to read.
    if (mReader.IsEmptyElement)
      return ret;
    for (;;) {
      var nt = NextElement();
      if (nt == XmlNodeType.EndElement)
        break;
      string name = mReader.Name;
      DebugLog("Reading field " + name);
      object val = Deserialize();
      // Children are matched to fields by element name; a child with no matching field is read and
      // then discarded.
      foreach (var field in fields) {
        if (field.Name == name) {
          field.SetValue(ret, val);
          break;
        }
      }
    }
    return ret;
  }
}
