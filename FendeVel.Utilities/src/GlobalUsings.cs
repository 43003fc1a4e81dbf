// Project-wide usings: SelectableString and ChangesTrackedViewModel take ViewModel
// from MathCore.ViewModels without a using of their own.
global using MathCore.ViewModels;
