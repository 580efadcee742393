// Aplus is reached both in DPA.CommonLibrary and, in files that import DORSANEX.CommonLibrary, as
// the same enum; ChkdModel likewise in JalnovoAccModel and ArgessAccModel.
global using Aplus = DPA.CommonLibrary.Aplus;
global using ChkdModel = JalnovoAccModel.ChkdModel;
