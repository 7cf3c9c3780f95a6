// The C++ code names these enums by their namespace (MixerStripType.MixerStripType), which `using MixerFront;`
// does not bring into scope.
global using MixerStripType = MixerFront.MixerStripType;
global using MuteState = MixerFront.MuteState;
global using SoloState = MixerFront.SoloState;
