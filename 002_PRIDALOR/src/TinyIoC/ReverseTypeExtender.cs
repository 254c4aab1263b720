/*
 * Extension methods that expose System.Type reflection properties such as IsClass, IsGenericType,
 * BaseType and Assembly as method calls. Each one simply returns the matching property of the
 * given Type, so code written in method-call style compiles against the standard reflection API.
 */
using System;
using System.Reflection;

namespace TinyIoC
{
    static class ReverseTypeExtender
    {
        public static bool IsClass(this Type type) => type.IsClass;
        public static bool IsAbstract(this Type type) => type.IsAbstract;
        public static bool IsInterface(this Type type) => type.IsInterface;
        public static bool IsPrimitive(this Type type) => type.IsPrimitive;
        public static bool IsValueType(this Type type) => type.IsValueType;
        public static bool IsGenericType(this Type type) => type.IsGenericType;
        public static bool IsGenericParameter(this Type type) => type.IsGenericParameter;
        public static bool IsGenericTypeDefinition(this Type type) => type.IsGenericTypeDefinition;

        public static Type BaseType(this Type type) => type.BaseType;
        public static Assembly Assembly(this Type type) => type.Assembly;
    }
}
