// Project-wide usings (issue 11): SelectableString and ChangesTrackedViewModel take ViewModel
// from MathCore.ViewModels without a using of their own.
global using MathCore.ViewModels;
