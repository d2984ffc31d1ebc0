using System;
using System.Collections.Generic;
using API.Globals;
using MeasurePro.Communication.WcfCommunication;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Xunit;

namespace MeasurePro.Tests
{
    /// <summary>
    /// Named commands as their senders send them, through the program's table (ScriptCommands.json) and
    /// MethodDictionary.Intercept. The handlers stand where MainWindowM and TreeModel bind theirs (both WPF), with the
    /// delegate types MainWindowM.4 registers them with.
    /// </summary>
    public class DispatchTests
    {
        [Fact]
        public void SdkSetPointAsNominalRunsTheRegisteredCommand()
        {
            ScriptTests.LoadTable();
            var calls = new List<object[]>();
            MethodDictionary.Register("Set Point As Nominal/Measured", new MethodDictionary.ErrorLstStrNomialDel((names, type) =>
            {
                calls.Add(new object[] { names, type });
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }));

            if (Type.GetType("Mono.Runtime") == null)
            {
                // WcfApiCommServer.SetPointAsNominal -> MeasureProCommandManager.RunCommandAsync -> Intercept -> handler.
                new WcfApiCommServer().SetPointAsNominal("P1").Wait();
            }
            else
            {
                // Mono can't compile RunCommandAsync (it reads ScriptHandle, whose fields are WPF-typed), so the
                // operation's name and arguments go to Intercept as RunCommandAsync hands them on.
                MethodDictionary.Intercept<MPError.ErrorCode>("Set Point As Nominal/Measured", new List<string> { "P1" }, FeatureNominalType.Nominal);
            }

            Assert.Single(calls);
            Assert.Equal(new List<string> { "P1" }, calls[0][0]);
            Assert.Equal(FeatureNominalType.Nominal, calls[0][1]);
        }

        [Fact]
        public void TreeMenuGeneratePathReachesItsHandlerInTheRegisteredForm()
        {
            ScriptTests.LoadTable();
            var calls = new List<object[]>();
            MethodDictionary.Register("LD Generate Path", new MethodDictionary.ErrorGenPathDel((features, instrument, resolution, area, vertical, contour) =>
            {
                calls.Add(new object[] { features, instrument, resolution, area, vertical, contour });
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }));
            // TreeViewModel's GeneratePathFromSelectedFeatures: the active laser radar's path settings (float) go out as doubles.
            var settings = new LADARPathGenerationSettings(0.5f, 12f, true, 0.8f, 1f);
            var features = new List<string> { "Circle1" };

            Assert.Equal(MPError.ErrorCode.MP_TASK_SUCCESS, MethodDictionary.Intercept<MPError.ErrorCode>("LD Generate Path",
                features, "LADAR", (double)settings.ScanResolution, (double)settings.AreaAoundTheFeature, settings.IsVerticalScanning, false));
            Assert.Equal(new object[] { features, "LADAR", 0.5, 12.0, true, false }, calls[0]);

            // The four-element form the menu sent before (names, null, instrument, true) never reaches the handler.
            Assert.Equal(default(MPError.ErrorCode), MethodDictionary.Intercept<MPError.ErrorCode>("LD Generate Path", features, null, "LADAR", true));
            Assert.Single(calls);
        }

        [Fact]
        public void RestEnumArgumentsParseByTheirNames()
        {
            // A REST command's enum argument comes as text and is read with ToEnum (EnumMember names).
            Assert.Equal(STLExportFormat.Binary, "Binary".ToEnum<STLExportFormat>());
            Assert.Equal(RotaryTableAxes.B, "B".ToEnum<RotaryTableAxes>());
            Assert.Equal(RSExposureItem.Pattern, "Pattern".ToEnum<RSExposureItem>());
        }
    }
}
