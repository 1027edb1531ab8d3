/*
 * Tests ProfileHandler reading the JsonProfiles entry of Settings.Default and the two checks of
 * EditProfileDialogModel. An empty, cut-off or null JSON store gives three default profiles, a
 * stored profile reads back with identical JSON, and the default profiles pass both checks.
 * Dispose empties the entry without saving it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MobileScan.Helpers;
using MobileScan.Models;
using MobileScan.Properties;
using MobileScan.ViewModels;
using Newtonsoft.Json;
using Xunit;

namespace MobileScan.Tests
{
    [Collection("Settings")]
    public class ProfileTests : IDisposable
    {
        public void Dispose()
        {
            Settings.Default["JsonProfiles"] = "";
        }

        [Theory]
        [InlineData("")]
        [InlineData("[{\"Name\":")]
        [InlineData("null")]
        public void EmptyOrBrokenStoreGivesDefaults(string json)
        {
            Settings.Default["JsonProfiles"] = json;
            var profiles = ProfileHandler.ReadProfiles();
            // Every default profile must point at the Id of the validation named No Validation.
            var noValidation = ProfileValidationHandler.InitializeValidations().Single(k => k.Name == "No Validation").Id;
            Assert.Equal(new[] { "ObviFen Programme", "Crealogix Paymaker", "Keine Validation" }, profiles.Select(p => p.Name));
            Assert.All(profiles, p => Assert.Equal(noValidation, p.ValidationId));
        }

        [Fact]
        public void StoredProfilesAreReadBack()
        {
            var stored = new Profile
            {
                Id = Guid.NewGuid(), Name = "Eigenes", Value = "{{Full}}{TAB}", Delemiter = ";", ValidationId = 5,
                Definitions = new ObservableCollection<FieldDefinition>(FieldDefinition.GetDefaultFieldDefinitions(typeof(CsvValidationProfile)))
            };
            Settings.Default["JsonProfiles"] = JsonConvert.SerializeObject(new List<Profile> { stored });
            var read = Assert.Single(ProfileHandler.ReadProfiles());
            // Comparing the JSON of both sides checks every serialized property at once,
            // Definitions included.
            Assert.Equal(JsonConvert.SerializeObject(stored), JsonConvert.SerializeObject(read));
        }

        [Fact]
        public void DefaultProfilesPassTheEditChecks()
        {
            Assert.All(ProfileHandler.GetDefaultProfiles(), p =>
            {
                var model = new EditProfileDialogModel { Value = p.Value, Definitions = p.Definitions };
                Assert.True(model.ValidateInput().Success, p.Value);
                Assert.True(model.ValidateFieldDefinition().Success, p.Value);
            });
        }

        /// <summary>
        /// An unclosed brace, {ENTR} and ++a fail the syntax check only; {{Nichts}} passes syntax
        /// but is a placeholder absent from the NoProfileValidation definitions; a + between keys
        /// is accepted by both checks.
        /// </summary>
        [Theory]
        [InlineData("{F2", false, true)]
        [InlineData("{ENTR}", false, true)]
        [InlineData("{F2}{{Nichts}}", true, false)]
        [InlineData("{F2}+{TAB}{F2}", true, true)]
        [InlineData("++a", false, true)]
        public void EditChecksJudgeValue(string value, bool syntaxOk, bool fieldsOk)
        {
            var definitions = FieldDefinition.GetDefaultFieldDefinitions(typeof(NoProfileValidation));
            var model = new EditProfileDialogModel { Value = value, Definitions = new ObservableCollection<FieldDefinition>(definitions) };
            Assert.Equal(syntaxOk, model.ValidateInput().Success);
            Assert.Equal(fieldsOk, model.ValidateFieldDefinition().Success);
        }
    }
}
