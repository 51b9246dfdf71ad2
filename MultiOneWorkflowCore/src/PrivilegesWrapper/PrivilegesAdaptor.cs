using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrivilegesWrapper
{
    /// <summary>
    /// Both strings are marshalled as pointers to single-byte ANSI strings. That layout has to
    /// match the native structure field for field and in the same order.
    /// </summary>
    internal struct Detail
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string Name;
        [MarshalAs(UnmanagedType.LPStr)]
        public string Details;
    }

    /// <summary>
    /// Holds a raw pointer plus a count. The count must be read together with the pointer to know
    /// how far the data reaches.
    /// </summary>
    internal struct DisplayableDetails
    {
        public IntPtr Details;
        public int NumberOfDetails;
    }

    internal interface IPrivilegesAdapter
    {
        event EventHandler<PrivilegesInitEventArgs> PrivilegesChanged;

        /// <summary>
        /// Gets if the program is activated
        /// </summary>
        /// <returns>True if activated, false otherwise</returns>
        bool IsActivated { get; }

        /// <summary>
        /// Settable, unlike IsActivated, which is read-only.
        /// </summary>
        bool IsDeactivatedByUser { get; set; }
        /// <summary>
        /// Updates the internal proxy settings for turbo activate
        /// </summary>
        /// <param name="address">Ip address (x.x.x.x:port)</param>
        ProxyResult UpdateProxySettings(string address);

        /// <summary>
        /// The skip lists change what GetDisplayableLicenseDetails returns.
        /// </summary>
        void SetDisplayableLicenseDetailsFeaturesToSkip(List<Feature> featuresToSkip);

        void SetDisplayableLicenseDetailsPluginsToSkip(List<Plugin> pluginsToSkip);
        /// <summary>
        /// Forces a Privileges update
        /// </summary>
        void ForceUpdate();

        /// <summary>
        /// De activates the software
        /// </summary>
        /// <returns>True if successful, false otherwise</returns>
        bool DeActivate();

        /// <summary>
        /// When forceCheck is false, an implementation may answer without a fresh check.
        /// </summary>
        LicenseGenuineResult IsLicenseGenuine(bool forceCheck);

        /// <summary>
        /// Return the permission of an operation on feature
        /// </summary>
        /// <param name="feature">Feature requested</param>
        /// <param name="operation">Operation requested  </param>
        /// <returns>True is operation is allowed, false otherwise</returns>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException"> Value of the feature not defined in the list of possible value </exception>
        bool OperationAllowedOnFeature(Feature feature, FeatureOperation operation);

        /// <summary>
        /// Return the permission of an operation on a plugin
        /// </summary>
        /// <param name="plugin">Plugin requested</param>
        /// <param name="operation">Operation requested</param>
        /// <returns>True is operation is allowed, false otherwise</returns>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException"> Value of the plugin not defined in the list of possible value</exception>
        bool OperationAllowedOnPlugin(Plugin plugin, PluginOperation operation);

        /// <summary>
        /// Return the permission to show a specific feature or not.
        /// </summary>
        /// <param name="feature">The feature to check if it can be shown or not</param>
        /// <returns>True is operation is allowed, false otherwise</returns>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException"> Value of the feature not defined in the list of possible value</exception>
        bool ShowAllowedOnFeature(Feature feature);

        /// <summary>
        /// Return the permission to show a specific plugin or not.
        /// </summary>
        /// <param name="plugin">The plugin to check if it can be shown or not</param>
        /// <returns>True is operation is allowed, false otherwise</returns>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException"> Value of the plugin not defined in the list of possible value</exception>
        bool ShowAllowedOnPlugin(Plugin plugin);

          /// <summary>
        /// Gets the list of feature that can have more details about the allowed features.
        /// </summary>
        Dictionary<string, string> GetDisplayablePrivileges();

        /// <summary>
        /// Gets the list of plugin that can have more details about the allowed features.
        /// </summary>
        Dictionary<string, string> GetDisplayablePluginPrivileges();

        /// <summary>
        /// Gets the list of generic license information about the activated feature that can be displayed.
        /// </summary>
        Dictionary<string, string> GetDisplayableLicenseDetails();

        /// <summary>
        /// Returns a plain string.
        /// </summary>
        string GetDisplayableBackdoorCode();
        
        string GetDisplayablePluginBackdoorCode();

        /// <summary>
        /// Returns a plain string.
        /// </summary>
        string GetOrderNumber();
    }

    /// <summary>
    /// Possible valued for relative to Feature
    /// </summary>
    [Flags]
    internal enum FeatureOperation
    {
        /// <summary>
        /// Each operation takes its own bit, so operations can be combined. For example, Save |
        /// EnabledRead is 1 + 4 = 5.
        /// </summary>
        None =0,
        Save = 1,
        EnabledWrite = 2,
        EnabledRead=4,
        EnabledLoad =8,
        EnabledModify =16,
        ConfigurationWrite = 32,
        ConfigurationRead = 64,
        ConfigurationLoad = 128,
        ConfigurationModify = 256,
        /// <summary>
        /// 511 is 2^9 - 1, which sets all nine bits from Save to ConfigurationModify. Adding an
        /// operation at 512 means All must be raised to 1023, or All will no longer include it.
        /// </summary>
        All = 511
    }

    /// <summary>
    /// Possible valued for relative to Plugin
    /// </summary>
    [Flags]
    internal enum PluginOperation
    {
        /// <summary>
        /// A zero value in a Flags enum is contained in every value, so HasFlag(PluginDisabled) is
        /// always true. Test for PluginDisabled by equality instead.
        /// </summary>
        PluginDisabled = 0,
        PluginEnabled = 1,
    }

    /// <summary>
    /// List with all the possible plugins
    /// </summary>
    internal enum Plugin
    {
        /// <summary>
        /// Values are implicit, starting at 0.
        /// </summary>
        DriverSupportPlugin,
        ProPlugin
    }

    /// <summary>
    /// List with all the possible features
    /// </summary>
    internal enum Feature
    {
        /// <summary>
        /// Values are implicit, counting up from Dynadimmer = 0. Append new features at the end so
        /// existing numbers stay stable wherever they are stored or exchanged.
        /// </summary>
        Dynadimmer,
        Aoc,
        LineSwitch,
        Mtp,
        Clo,
        LampSelection,
        CorridorMode,
        EnergyMeter,
        Emergency,
        BurnIn,
        QuickLampStart,
        AmpDim,
        InterfaceSelection,
        Ast,
        Eol,
        WorkingHours,
        MinDimLevel1To10V,
        Alo,
        ActiLumeGeneral,
        ActiLumeMode,
        ActiLumeScene,
        TouchAndDim,
        Lsc,
        Diagnostics,
        ActiveCooling,
        MinDimLevel,
        LumiStep,
        ActiLumeWirelessGeneral,
        ActiLumeWirelessMode,
        ActiLumeWirelessScene,
        ActiLumeWiredGeneral,
        ActiLumeWiredMode,
        ActiLumeWiredScene,
        DaliPowerSupply,
        DriverAddressing,
        CloLite,
        Owp,
        PowerBox,
        ComBox,
        ComBoxReadOnly,
        DeviceInfo,
        LumenSelection,
        Cct,
        FactoryLink,
        AloMin,
        OccupancyDaylight,
        FieldTaskTuning,
        Lsi,
        CodedLight,
        CodedLightInjector,
        CodedLightPwm,
        Fcc,
        OemTraceability,
        Dali102,
        NtcOnLedSet,
        FttOsDh,
        Lcu2070,
        CodedMains,
        DriverTemperatureProtection,
        Lcu2071,
        DloDls,
        OsGlb,
        StepDimming,
        SrBridgeZtvOutput,
        CodedMainsReceiver,
        SrBridgeRelaySwitchedOutput,
        SrBridgeLoadSpecification,
        DwellTime,
        AocMultiChannel,
        CloMultiChannel,
        MotorControl,
        CctMultiChannel,
        ResetModulesValuesCommand,
        SrPowerSupply,
        DiagnosticsMotorController,
        CodedLightRandomize,
        SelfContainedEmergency
    }

/// <summary>
    /// Possible return values for the proxy update.
    /// </summary>
    internal enum ProxyResult
    {
        /// <summary>
        /// Proxy has been verified.
        /// </summary>
        Ok,

        /// <summary>
        /// Something went wrong
        /// </summary>
        Unknown,

        /// <summary>
        /// Proxy is not valid or syntax is wrong.
        /// </summary>
        Failed
    }

    /// <summary>
    /// Possible return values of the TA_IsActivated function
    /// </summary>
    internal enum LicenseGenuineResult
    {
        /// <summary>Activation status has been verified</summary>
        Ok = 0,

        /// <summary>An unknown error occurred</summary>
        //NOLINT
        Unknown = 1,

        /// <summary>Product activation call failed</summary>
        /// <remarks>
        /// Something has happened that prevented the status of the product
        /// activation to be determined, we never received a response from the
        /// activation verification server.
        /// </remarks>
        //NOLINT
        Failed = 2,

        /// <summary>The product key is invalid</summary>
        /// <remarks>
        /// The product key is not a valid product key.
        /// </remarks>
        //NOLINT
        InvalidProductKey = 3,

        /// <summary>The product needs to be activated</summary>
        /// <remarks>
        /// The product needs to be activated before it can be checked.  Also, the
        /// 'TurboActivate.dat' file generated during activation is missing.
        /// </remarks>
        //NOLINT
        ProductNeedsToBeActivated = 4,

        /// <summary>Connection to the server failed</summary>
        /// <remarks>
        /// There is no internet connection and the "Internet Grace Period" has expired.
        /// </remarks>
        //NOLINT
        ConnectionToTheServerFailed = 5,

        /// <summary>Product has already been activated and has reached it's max activation count</summary>
        /// <remarks>
        /// Product has already been activated and has reached it's max activation count
        /// </remarks>
        //NOLINT
        AlreadyActivatedAndMaxReached = 6,

        /// <summary>Product key is revoked</summary>
        /// <remarks>
        /// Product key has been revoked
        /// </remarks>
        //NOLINT
        KeyRevoked = 7,

        /// <summary>GUID does not match</summary>
        /// <remarks>
        /// The Product GUID in the 'TurboActivate.dat' file (only used when
        /// "readLicenseFile" parameter is True) does match the one that belongs
        /// to the calling product.
        /// </remarks>
        //NOLINT
        GuidDoesNotMatch = 8,

        /// <summary>TurboActivate.dat failed to load</summary>
        /// <remarks>
        /// 'TurboActivate.dat' is missing or is invalid (only used when "readLicenseFile"
        /// parameter is True, let's you know if product needs to be activated or
        /// if product activation file is bad/missing - no internet connection
        /// in this case)
        /// </remarks>
        //NOLINT
        TurboActivateDatFailedToLoad = 9,

        /// <summary>Activation expired</summary>
        /// <remarks>
        /// Activation is expired
        /// </remarks>
        //NOLINT
        ActivationExpired = 10,

        /// <summary>Reactivation required</summary>
        /// <remarks>
        /// A re-activation is required (because too much time has passed since the last
        /// time the product was activated or because the product was updated)
        /// </remarks>
        //NOLINT
        Reactivate = 11,

        /// <summary>Hardware signature generation failed</summary>
        //NOLINT
        HardwareIdGenerationFailed = 12,

        /// <summary>Buffer size insufficient</summary>
        /// <remarks>
        /// The required buffer size is returned through the 'versionOfTheDat' pointer.
        /// This return value can only happen from the TA_IsProductGenuineCharEx function.
        /// </remarks>
        //NOLINT
        BufferToSmall = 13,

        /// <summary>To much permission</summary>
        /// <remarks>
        /// too much permissions were requested.
        /// </remarks>
        //NOLINT
        Permission = 14,

        /// <summary>Invalid input flags were passed</summary>
        //NOLINT
        FlagsPassedInvalid = 15,

        /// <summary>Virtual Machine are not allowed</summary>
        /// <remarks>
        /// Virtual machine are not allowed
        /// </remarks>
        //NOLINT
        VirtualMachineNotAllowed = 16,

        /// <summary>Extra data to long</summary>
        /// <remarks>
        /// Extra data to long
        /// </remarks>
        //NOLINT
        ExtraDataToLong = 17,

        /// <summary>Invalid agrs</summary>
        /// <remarks>
        /// Invalid arguments
        /// </remarks>
        //NOLINT
        InvalidArgs = 18,

        /// <summary>Activation is not allowed because the activation key is a turbofloat key</summary>
        /// <remarks> Because the key the be used for activation has been turbofloated, this key can't
        /// be used to activate this product. Please use a normal key in turbofloat.
        /// </remarks>
        //NOLINT
        KeyForTurbofloatNotTurboactivate = 19,


        /// <summary>The internet grace period expired.  A reactivation can't be done for 5 hours.</summary>
        /// <remarks>
        /// There is no internet connection and the "Internet Grace Period" has expired and a
        /// reactivation was already attempted in the last 5 hours.  These rapid re-activation
        /// attempts are blocked to prevent a rogue forum user from rapidly activating and
        /// deactivating a product to reset the count of the number of times we have reactivated
        /// the product (to combat fraud).
        /// </remarks>
        //NOLINT
        ConnectionToTheServerFailedWaitFiveHours = 20,

        /// <summary>This is part of a check TA does to see if the trial was backdated. Should only happen when the trial is already over.</summary>
        /// <remarks> An error occurred and TrialIsCorrupted is returned. This usually means that
        /// the trial was extered or when the user tried to extent it.
        /// </remarks>
        //NOLINT
        TrialIsCorrupted = 21,
        // for linux only

        /// <summary>This can still happen on linux. Happens when TA failed to get permission to write on the personalized folder.</summary>
        /// <remarks> This TA couldn't save the trial or extension files to the specified TA_AppDataDir locations.
        /// This problem should only happen on linux.
        /// </remarks>
        //NOLINT
        TrialExtentionAlreadyUsed = 22,
        
        /// <summary>
        /// The values are explicit and run without gaps from 0. They must stay equal to the native
        /// result codes, so never renumber them, and add new codes only with their native value.
        /// </summary>
        AndroidInitialisationNotDone = 23,
    }
}
