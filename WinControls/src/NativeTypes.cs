// The native types that the C++ half uses. Each
// is used through pointers and fixed byte offsets only, so each is an empty struct; the enums hold the
// values the code names.

public struct HandleBox { }
/// <summary>
/// Used as the window-handle type across the boundary: HostWindow passes its own Handle as HWND__*
/// to the two dialogs, and MixerHost's HostCourier hands its window back the same way.
/// </summary>
public struct HWND__ { }

/// <summary>A strip's enable states: laid out as a vector of State, one per Control.</summary>
public struct EnableState
{
    /// <summary>
    /// Its 18 members, fader_control through but_Close, give indexes 0 to 17 in that order.
    /// MixerHost's SetEnabled fills and reads back exactly 18 states, which matches this count, so
    /// a member added here would not be reached there.
    /// </summary>
    public enum Control
    {
        fader_control,
        pan_control,
        trim_control,
        name_text,
        soundID_text,
        soundID_but,
        but_UI1,
        but_UI2,
        but_UI3,
        but_UI4,
        device_text,
        device_but,
        channel_text,
        channel_up,
        channel_down,
        but_Solo,
        but_Mute,
        but_Close
    }

    /// <summary>
    /// It has no members but an int underlying type, so any int converts to it. MixerHost passes
    /// the address of a plain int, 0 or 1, as State* to FillStateVector.
    /// </summary>
    public enum State
    {
    }
}

// Module1.WinStripImp.cs has `using Core;`: the namespace's one type, Core.Progress.State, went out of the build with
// the start-up statics that used it.
namespace Core
{
}

namespace CppRuntime
{
    /// <summary>
    /// Each of these is an empty tag for a C++ runtime type. It has no fields, so as a C# struct it
    /// has the minimum size of one byte.
    /// </summary>
    public struct _Container_base { }
    public struct _Container_base_aux { }
    public struct _Nonscalar_ptr_iterator_tag { }
    public struct _Range_checked_iterator_tag { }
    public struct _Scalar_ptr_iterator_tag { }
    public struct _Undefined_move_tag { }
    public struct EnableStateAllocatorBase { }
    public struct AllocatorRebind { }
    public struct AllocatorTag { }
    public struct BroadcasterIteratorA { }
    public struct BroadcasterIteratorB { }
    public struct BroadcasterPointer { }
    public struct BufferStorage { }
    public struct ObserverVector { }
    /// <summary>
    /// MixerHost views a 16-byte block, zeroed as four ints, through this pointer type when it
    /// calls FillStateVector and GetStateAt.
    /// </summary>
    public struct ControlFlagBlock { }
    public struct DataReference { }
    public struct DoubleVector { }
    public struct ElementCursor { }
    public struct ElementIterator { }
    public struct ElementVector { }
    public struct forward_iterator_tag { }
    public struct UIntVector { }
    public struct ToolbarButtonConstIterator { }
    public struct ToolbarButtonIterator { }
    public struct HandleTable { }
    public struct HandleVector { }
    public struct ToolbarButtonVector { }
    public struct UIntVectorVal { }
    public struct UIntAllocatorRebind { }
    public struct StringMapCompare { }
    public struct StringMapHolder { }
    public struct StringMapPair { }
    public struct StringTreeVal { }
    public struct StringTreePtr { }
    public struct StringTreeNod { }
    public struct IteratorSentinel { }
    public struct StringTreeAllocator { }
    public struct StringNodeAllocator { }
    public struct StringNodePointerAllocator { }
    public struct StripPointerAllocator { }
    public struct StringPairAllocator { }
    public struct ObserverListIterators { }
    public struct ObserverPointer { }
    public struct random_access_iterator_tag { }
    public struct IntAllocator { }
    public struct UIntAllocator { }
    public struct EnableStateAllocator { }
    public struct CommonStripAllocator { }
    public struct FormatterAllocator { }
    public struct StateIterator { }
    public struct StdVectorBase { }
    public struct StorageBase { }
    public struct StringTokenVector { }
    public struct TooltipFormatterAllocatorRef { }
    public struct TooltipFormatterBase { }
    public struct TooltipFormatterPointer { }
    public struct ValueIterator { }
    /// <summary>
    /// Size = 4 gives the iterator a real four-byte layout instead of the one-byte size of an empty
    /// struct, so a value of it fills one 32-bit slot when stored or passed.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
    public struct VectorConstIterator { }
    /// <summary>
    /// Same four-byte layout as VectorConstIterator, for the mutable iterator.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
    public struct VectorIterator { }
    public struct VectorProxy { }

    /// <summary>
    /// The nested tags keep iterator and const_iterator as distinct types, so signatures can tell
    /// them apart.
    /// </summary>
    public struct StringMap
    {
        public struct iterator { }
        public struct const_iterator { }
    }

    public struct StringTree
    {
        public struct _Node { }
    }
}

namespace MixerFront
{
    /// <summary>
    /// MixerHost casts between these with plain pointer casts, for example CommonTooltipTruck* to
    /// ITooltipTruck* and CommonDataObject* to IStripData*, so a concrete object and its interface
    /// are passed at one address.
    /// </summary>
    public struct ButtonHandlerImp { }
    public struct CallbackLink { }
    public struct CommonDataObject { }
    public struct CommonFormBuilder { }
    public struct CommonMixerInternalStrip { }
    public struct CommonMixerStrip { }
    public struct CommonMixerStripNamedWithFader { }
    public struct CommonTooltipTruck { }
    public struct CommonUIDataSources { }
    public struct Enabler { }
    public struct FormImp { }
    public struct FormStringsSession { }
    public struct FormTipSession { }
    public struct GroupStrip { }
    public struct HandleSlot { }
    public struct MixerHandle { }
    /// <summary>
    /// MixerHost allocates four bytes with Module1.@new and passes them to ReturnBuilderFactory to
    /// get its factory.
    /// </summary>
    public struct IBuilderFactory { }
    public struct IButtonHandler { }
    public struct IComboSource { }
    public struct IFormBuilder { }
    public struct IKeyMessage { }
    public struct IMixerStrip { }
    public struct IMixerUICallbacks { }
    public struct IStripData { }
    public struct IStripUIDataSources { }
    public struct ITooltipFormatter { }
    public struct ITooltipTruck { }
    public struct IWindowHandleCourier { }
    public struct MacStringManagerImp { }
    public struct NativeContext { }
    public struct SackHandleHolder { }
    public struct StringManager { }
    public struct StringManagerImp { }
    public struct StripCollectionSession { }
    public struct StripDataSession { }
    public struct StripDataSessionReadOnly { }
    public struct StripEditSession { }
    public struct StripHandleHolder { }
    public struct StripImp { }
    public struct StripTipSession { }
    public struct UIDataSourcesSession { }
    public struct UISettings { }
    public struct VectorWrapper { }
    public struct WinFormImp { }
    public struct WinStringManagerImp { }
    public struct WinStripImp { }

    /// <summary>
    /// MixerHost uses only TrackExpand, with true to open a strip and false to close it.
    /// </summary>
    public enum MixerStripExpansionOperation
    {
        TrackExpand,
        ExpandAllTracks,
        ExpandDemarcTracksByCategory,
        MasterChannelDemarcExpansion,
        MasterExpandAllGroups,
        MasterGroupExpansionForSelectedTracks,
        MasterTrackExpansionForSelectedTracks
    }

    public struct IStripCommand
    {
        /// <summary>
        /// Both enums are empty. MixerHost still passes (ButtonType)1 to SetButtonHandler, which
        /// the int underlying type allows.
        /// </summary>
        public enum CommandType { }
        public enum ButtonType { }
    }
}

namespace MixerFront.MixerStripType
{
    /// <summary>
    /// MixerHost creates strips by looping from MST_Staff to MST_Spacer with type++, so each member
    /// between the two gets one strip. A strip's name is the member name without its first four
    /// characters, for example MST_Click gives "Click", so every member keeps the four-character
    /// prefix.
    /// </summary>
    public enum MixerStripType
    {
        MST_Staff,
        MST_Click,
        MST_Group,
        MST_VSTInstrument,
        MST_JalvoRaVSTInstrument,
        MST_VSTBus,
        MST_MainOut,
        MST_SmartKnob1,
        MST_SmartKnob2,
        MST_SmartKnob3,
        MST_SmartKnob4,
        MST_SmartKnob5,
        MST_SmartKnob6,
        MST_Spacer
    }
}

namespace MixerFront.MuteState
{
    /// <summary>
    /// MixerHost casts type % 3 to this enum, so member order decides the state: 0 is Muted, 1
    /// MutedByOthers, 2 NotMuted. For example, MST_Group (2) gets NotMuted.
    /// </summary>
    public enum MuteState
    {
        Muted,
        MutedByOthers,
        NotMuted
    }
}

namespace MixerFront.SoloState
{
    public enum SoloState
    {
        InAudibleSolo,
        NotInAudibleSolo
    }
}

namespace MixerFront.MixerMessaging
{
    /// <summary>
    /// MixerHost finds the hub's Broadcaster 20 bytes into the object that
    /// WinControls.MixerWindow.GetBroadcaster returns, and adds its observer there.
    /// </summary>
    public struct Broadcaster { }
    public struct Form_MessageData { }
    public struct Form_StripAdded_Data { }
    public struct HubSwimmer { }
    public struct MessageData { }
    public struct MessageHub { }
    /// <summary>
    /// HostObserver builds one as a four-byte object whose only vtable slot is OnMessage.
    /// </summary>
    public struct Observer { }

    public enum MessageType
    {
        StripChanged,
        MessageType_MixerClosed
    }
}

namespace WinControls
{
    public struct ActiveBackerRepository { }
    public struct WinControlBridge { }
}
