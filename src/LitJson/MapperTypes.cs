/*
 * Declares delegates that write objects to a JsonWriter, convert input values and create
 * IJsonWrapper instances. It also declares a struct recording a member's reflection info, a field
 * flag and its type.
 */
using System;
using System.Reflection;

namespace LitJson
{
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate IJsonWrapper WrapperFactory();

    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }
}
