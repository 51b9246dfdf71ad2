/*
 * Wraps a native privileges library behind IPrivilegesAdapter. Most members forward one-to-one to
 * a Cdecl export, while the string getters and the three displayable-details getters copy native
 * memory into managed strings or dictionaries and then return that memory to the matching native
 * free export. The constructor registers a callback through which the library raises
 * PrivilegesChanged, and the finalizer unregisters it. The license creation, disposal and debug
 * exports are public statics with no wrapper, so code in the assembly calls them directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrivilegesWrapper
{
    /// <summary>
    /// The internal constructor limits creation to this assembly, and each instance registers its
    /// own callback.
    /// </summary>
    internal class PrivilegesInterfaceWrapper : IPrivilegesAdapter
    {
        #region DllNative

        /// <summary>
        /// Cdecl has to match how the native exports were built; with a mismatch the stack is not
        /// cleaned up correctly after each call.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CreateCliLicense(string guid);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CreateWorkflowLicense();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CreateEngineeringLicense(string guid);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CreateDevelopmentLicense(string guid);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DisposeLicense();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DebugAddOperationOnFeatureWin32(FeatureOperation operation, Feature feature);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DebugAddOperationOnPluginWin32(PluginOperation operation, Plugin plugin);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DebugActivateWin32();

        /// <summary>
        /// Native code keeps only a function pointer to the delegate, which does not keep the
        /// delegate alive; _eventHandler does that.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void HookToPrivilegesChangedEventWin32(PrivilegesChangedDelegate func);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void UnHookToPrivilegesChangedEventWin32(PrivilegesChangedDelegate func);

        /// <summary>
        /// MarshalAs I1 reads the native return as one byte instead of the default four-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetIsActivatedWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetIsDeactivatedByUserWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetIsDeactivatedByUserWin32(bool value);

        /// <summary>
        /// An array reaches native code as a pointer to its first element, so the element count
        /// travels as a separate argument.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetDisplayableLicenseDetailsFeaturesToSkipWin32(Feature[] features,
            int numberOfFeaturesToSkip);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetDisplayableLicenseDetailsPluginsToSkipWin32(Plugin[] plugins,
            int numberOfPluginsToSkip);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ForceUpdateWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool DeActivateWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ProxyResult UpdateProxySettings32(string address);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern LicenseGenuineResult GetIsLicenseGenuineWin32(bool forceCheck);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool OperationAllowedOnFeatureWin32(Feature feature, FeatureOperation operation);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool OperationAllowedOnPluginWin32(Plugin plugin, PluginOperation operation);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ShowAllowedOnFeatureWin32(Feature feature);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ShowAllowedOnPluginWin32(Plugin plugin);

        /// <summary>
        /// These return memory the native library allocated; the callers below copy it and then
        /// release it through a Free export.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetDisplayablePrivilegesWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetDisplayablePluginPrivilegesWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetDisplayableLicenseDetailsWin32();

        [DllImport("PrivilegesWin32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetDisplayableBackdoorCodeWin32();

        [DllImport("PrivilegesWin32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetDisplayablePluginBackdoorCodeWin32();

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetOrderNumberWin32();

        /// <summary>
        /// Takes the top-level DisplayableDetails pointer; the Details array inside it is never
        /// freed separately on the managed side.
        /// </summary>
        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void FreeDisplayableDetailsWin32(IntPtr properties);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void FreeDisplayableBackdoorCodeWin32(IntPtr backdoorCode);

        [DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void FreeOrderNumberWin32(IntPtr orderNumber);

        #endregion

        /// <summary>
        /// Raised only when the library calls the hooked callback, carrying the library's boolean
        /// unchanged.
        /// </summary>
        public event EventHandler<PrivilegesInitEventArgs> PrivilegesChanged;

        /// <summary>
        /// Keeps the registered delegate reachable for the wrapper's lifetime; held only in a
        /// local, it could be collected while the library still holds its pointer.
        /// </summary>
        readonly PrivilegesChangedDelegate _eventHandler;

        internal PrivilegesInterfaceWrapper()
        {
            _eventHandler = InvokePrivilegesChanged;
            HookToPrivilegesChangedEventWin32(_eventHandler);
        }

        /// <summary>
        /// Unhooks the same delegate instance so the library stops calling into this object; this
        /// runs on the finalizer thread.
        /// </summary>
        ~PrivilegesInterfaceWrapper()
        {
            UnHookToPrivilegesChangedEventWin32(_eventHandler);
        }

        /// <summary>
        /// Nothing is cached: each read asks the native library, so the value reflects its state at
        /// that moment.
        /// </summary>
        public bool IsActivated => GetIsActivatedWin32();

        public bool IsDeactivatedByUser { get => GetIsDeactivatedByUserWin32(); set => SetIsDeactivatedByUserWin32(value); }

        public void SetDisplayableLicenseDetailsFeaturesToSkip(List<Feature> featuresToSkip)
        {
            // ToArray gives the contiguous array the native side expects; an empty list sends a
            // zero count, and a null list throws before any native call.
            SetDisplayableLicenseDetailsFeaturesToSkipWin32(featuresToSkip.ToArray(), featuresToSkip.Count);
        }

        public void SetDisplayableLicenseDetailsPluginsToSkip(List<Plugin> pluginsToSkip)
        {
            SetDisplayableLicenseDetailsPluginsToSkipWin32(pluginsToSkip.ToArray(), pluginsToSkip.Count);
        }

        public void ForceUpdate()
        {
            ForceUpdateWin32();
        }

        public bool DeActivate()
        {
            return DeActivateWin32();
        }

        public ProxyResult UpdateProxySettings(string address)
        {
            return UpdateProxySettings32(address);
        }

        public LicenseGenuineResult IsLicenseGenuine(bool forceCheck)
        {
            return GetIsLicenseGenuineWin32(forceCheck);
        }

        public bool OperationAllowedOnFeature(Feature feature, FeatureOperation operation)
        {
            return OperationAllowedOnFeatureWin32(feature, operation);
        }

        public bool OperationAllowedOnPlugin(Plugin plugin, PluginOperation operation)
        {
            return OperationAllowedOnPluginWin32(plugin, operation);
        }

        public bool ShowAllowedOnFeature(Feature feature)
        {
            return ShowAllowedOnFeatureWin32(feature);
        }

        public bool ShowAllowedOnPlugin(Plugin plugin)
        {
            return ShowAllowedOnPluginWin32(plugin);
        }

        public Dictionary<string, string> GetDisplayablePrivileges()
        {
            // MarshalDisplayableDetailsStruct also takes over freeing this pointer, on success and
            // on failure.
            var intPtr = GetDisplayablePrivilegesWin32();
            return MarshalDisplayableDetailsStruct(intPtr);
        }

        public Dictionary<string, string> GetDisplayablePluginPrivileges()
        {
            var intPtr = GetDisplayablePluginPrivilegesWin32();
            return MarshalDisplayableDetailsStruct(intPtr);
        }

        public Dictionary<string, string> GetDisplayableLicenseDetails()
        {
            var intPtr = GetDisplayableLicenseDetailsWin32();
            return MarshalDisplayableDetailsStruct(intPtr);
        }

        public string GetDisplayableBackdoorCode()
        {
            var displayableBackdoorCode = GetDisplayableBackdoorCodeWin32();
            // PtrToStringAnsi copies the characters into a managed string and returns null for a
            // zero pointer.
            var result = Marshal.PtrToStringAnsi(displayableBackdoorCode);
            // Freed before the null check so the native buffer is released on both paths; the
            // managed copy stays valid afterwards.
            FreeDisplayableBackdoorCodeWin32(displayableBackdoorCode);

            // A null string is reported as ContextMarshalException rather than returned to
            // callers.
            if (result == null) throw new ContextMarshalException("Marshalling displayable backdoor went wrong");

            return result;
        }

        public string GetDisplayablePluginBackdoorCode()
        {
            var displayableBackdoorCode = GetDisplayablePluginBackdoorCodeWin32();
            var result = Marshal.PtrToStringAnsi(displayableBackdoorCode);
            FreeDisplayableBackdoorCodeWin32(displayableBackdoorCode);

            if (result == null) throw new ContextMarshalException("Marshalling plugin backdoor went wrong");

            return result;
        }

        public string GetOrderNumber()
        {
            var orderNumber = GetOrderNumberWin32();
            var result = Marshal.PtrToStringAnsi(orderNumber);
            FreeOrderNumberWin32(orderNumber);

            if (result == null) throw new ContextMarshalException("Marshalling ordernummer went wrong");

            return result;
        }

        /// <summary>
        /// Turns a native DisplayableDetails block into a name-to-text dictionary: it reads the
        /// header for a count and a pointer to the first Detail, copies each Detail in turn, and
        /// then frees the block through FreeDisplayableDetailsWin32.
        /// </summary>
        Dictionary<string, string> MarshalDisplayableDetailsStruct(IntPtr pointer)
        {
            var tempStruct = Marshal.PtrToStructure(pointer, typeof(DisplayableDetails));
            // If the header cannot be read the block is still freed before throwing.
            if (tempStruct == null)
            {
                FreeDisplayableDetailsWin32(pointer);
                throw new ContextMarshalException("Marshalling DisplayableDetails struct went wrong");
            }

            var displayableStruct = (DisplayableDetails)tempStruct;
            var numberOfDetails = displayableStruct.NumberOfDetails;

            var properties = new Dictionary<string, string>();
            var ptrToStructure = displayableStruct.Details;

            // A count of zero skips the loop, so the block is freed and an empty dictionary
            // returned.
            for (var i = 0; i < numberOfDetails; ++i)
            {
                var tempDetail = Marshal.PtrToStructure(ptrToStructure, typeof(Detail));
                if (tempDetail == null)
                {
                    FreeDisplayableDetailsWin32(pointer);
                    throw new ContextMarshalException("Marshalling Detail struct went wrong");
                }

                var detail = (Detail)tempDetail;
                // Add throws on a duplicate or null Name, so names in one block must be unique and
                // non-null.
                properties.Add(detail.Name, detail.Details);
                // Entries lie back to back: with NumberOfDetails 3 and s =
                // Marshal.SizeOf(typeof(Detail)), they are read at Details, Details + s and
                // Details + 2s; going through ToInt64 makes the addition work for 32- and 64-bit
                // pointers.
                ptrToStructure = new IntPtr(ptrToStructure.ToInt64() + Marshal.SizeOf(typeof(Detail)));
            }

            // Freed only after every entry is copied, since the dictionary holds managed copies of
            // the strings.
            FreeDisplayableDetailsWin32(pointer);

            return properties;
        }

        void InvokePrivilegesChanged(bool result)
        {
            // The null-conditional call makes a callback with no subscribers do nothing.
            PrivilegesChanged?.Invoke(this, new PrivilegesInitEventArgs(result));
        }

        /// <summary>
        /// Cdecl here gives the function pointer handed to native code the same calling convention
        /// the exports use.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void PrivilegesChangedDelegate(bool result);
    }
}
