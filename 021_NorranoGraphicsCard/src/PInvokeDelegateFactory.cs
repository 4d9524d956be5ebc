using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace Norrano.GraphicsCard
{
    /// <summary>
    /// Binds a native export to a delegate at run time: a P/Invoke method with the delegate's
    /// signature and the given DllImport description is emitted into a dynamic assembly, and the
    /// delegate is created over it. Used by NvApiWrapper and GvVGAConfigWrapper, whose library file
    /// names are chosen at run time. A dynamic assembly has no folder of its own, so the library is
    /// looked for beside the assembly that declares the delegate (as a DllImport of that assembly
    /// would be), under its name or with the "lib" prefix of Unix libraries.
    /// </summary>
    internal static class PInvokeDelegateFactory
    {
        private static readonly ModuleBuilder s_moduleBuilder = AppDomain.CurrentDomain
            .DefineDynamicAssembly(new AssemblyName("Norrano.GraphicsCard.PInvoke"), AssemblyBuilderAccess.Run)
            .DefineDynamicModule("Norrano.GraphicsCard.PInvoke");

        private static int s_typeCount;

        public static void CreateDelegate<T>(DllImportAttribute dllImport, out T newDelegate)
            where T : class
        {
            MethodInfo invoke = typeof(T).GetMethod("Invoke");
            ParameterInfo[] parameters = invoke.GetParameters();
            Type[] parameterTypes = Array.ConvertAll(parameters, p => p.ParameterType);

            TypeBuilder typeBuilder;
            lock (s_moduleBuilder)
            {
                typeBuilder = s_moduleBuilder.DefineType(
                    string.Format("{0}_{1}_{2}", typeof(T).Name, dllImport.EntryPoint, s_typeCount++),
                    TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Abstract);
            }

            MethodBuilder methodBuilder = typeBuilder.DefinePInvokeMethod(
                dllImport.EntryPoint,
                LibraryPath(typeof(T).Assembly, dllImport.Value),
                dllImport.EntryPoint,
                MethodAttributes.Public | MethodAttributes.Static | MethodAttributes.PinvokeImpl,
                CallingConventions.Standard,
                invoke.ReturnType,
                parameterTypes,
                dllImport.CallingConvention,
                dllImport.CharSet);

            if (dllImport.PreserveSig)
                methodBuilder.SetImplementationFlags(methodBuilder.GetMethodImplementationFlags() | MethodImplAttributes.PreserveSig);

            // The delegate's [MarshalAs] attributes (e.g. LPStr on StringBuilder) carry over.
            for (int i = 0; i < parameters.Length; i++)
            {
                ParameterBuilder parameterBuilder = methodBuilder.DefineParameter(i + 1, parameters[i].Attributes, parameters[i].Name);
                MarshalAsAttribute marshalAs = (MarshalAsAttribute)Attribute.GetCustomAttribute(parameters[i], typeof(MarshalAsAttribute));
                if (marshalAs != null)
                {
                    parameterBuilder.SetCustomAttribute(new CustomAttributeBuilder(
                        typeof(MarshalAsAttribute).GetConstructor(new[] { typeof(UnmanagedType) }),
                        new object[] { marshalAs.Value }));
                }
            }

            Type type = typeBuilder.CreateType();
            MethodInfo method = type.GetMethod(dllImport.EntryPoint, BindingFlags.Public | BindingFlags.Static);
            newDelegate = (T)(object)Delegate.CreateDelegate(typeof(T), method);
        }

        private static string LibraryPath(Assembly declaringAssembly, string libraryName)
        {
            if (Path.IsPathRooted(libraryName)) return libraryName;

            // CodeBase is the assembly's own folder even when it runs from a shadow copy.
            string folder = Path.GetDirectoryName(new Uri(declaringAssembly.CodeBase).LocalPath);
            foreach (string candidate in new[] { libraryName, "lib" + libraryName })
            {
                string path = Path.Combine(folder, candidate);
                if (File.Exists(path)) return path;
            }

            return libraryName;
        }
    }
}
