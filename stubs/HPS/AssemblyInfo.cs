// Stand-in for the HPS renderer assembly: lets 001_HPS (MeasurementOperator.dll) reach the wrapper internals it was written against.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MeasurementOperator")]
