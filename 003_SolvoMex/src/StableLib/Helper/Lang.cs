using Avalonia;
using Avalonia.Controls;
using Avalonia.Styling;
using XresLoader;
using static System.Collections.Specialized.BitVector32;

namespace SolvoMex.StableLib.Helper;

/// <summary>
/// It carries no arguments, so handlers learn nothing about which language was chosen.
/// </summary>
public delegate void LanguageChangedEventHandler();
