/*
 * Tests the dictionary models and the editable view models that wrap their in-memory data-set
 * rows. Each model is built with a Prism EventAggregator, and AddNewDirtyRow adds a row. The view
 * model over that row is checked through ValidateErrors, whose result shows in HasError and
 * ErrorMessage. Other tests cover Save undoing an edit of a job title that may not be edited, and
 * the seeding of initial values from the data file for each package kind.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BridaZa.Stuff.Providers.Database;
using KDictionaries.Models;
using KDictionaries.Models.Initialization;
using KDictionaries.ViewModels;
using KDictionaries.ViewModels.EntityVM;
using Prism.Events;
using Xunit;

namespace BridaZa.Tests.KDictionaries
{
    public class KDictionariesTests
    {
        /// <summary>
        /// xUnit makes a new test-class instance for each test, so each test gets its own
        /// aggregator.
        /// </summary>
        private readonly EventAggregator ea = new EventAggregator();

        [Fact]
        public void ANewUniversalRowIsInvalidUntilRenamed()
        {
            var model = new RoomModel(ea);
            var vm = new UniversalEditableVM<global::KDictionaries.Database.KDictionariesDataSet.dict_roomRow>(model.AddNewDirtyRow(), null);
            // A new row has no name yet, so it starts in error; setting Name and validating clears
            // it, and the row stays marked as added.
            Assert.True(vm.HasError);

            vm.Name = "Sala 1";
            vm.ValidateErrors();

            Assert.False(vm.HasError);
            Assert.True(vm.IsAdded);
        }

        [Fact]
        public void ARowEditedInTwoCellsShowsItsErrorAfterTheRowCommits()
        {
            var model = new RoomModel(ea);
            var vm = new UniversalEditableVM<global::KDictionaries.Database.KDictionariesDataSet.dict_roomRow>(model.AddNewDirtyRow(), null);

            // Two BeginEdit calls are matched by a single EndEdit, yet the test expects editing to
            // have ended and the row's error to show.
            vm.BeginEdit();
            vm.BeginEdit();
            vm.EndEdit();

            Assert.False(vm.IsEditing);
            Assert.True(vm.HasError);
        }

        [Fact]
        public void ABranchShortNameComesFromTheNameAndMayHaveAtMostFourLetters()
        {
            var model = new BranchModel(ea);
            var vm = new BranchEditableVM(model.AddNewDirtyRow(), null);

            vm.Name = "north west branch";
            vm.ValidateErrors();
            // The short name is built from the first letters of the name's words, upper-cased:
            // "north west branch" gives "NWB".
            Assert.Equal("NWB", vm.ShortName);
            Assert.False(vm.HasError);

            // Five letters are more than the four allowed, so validation reports the message
            // naming "4 znaki".
            vm.ShortName = "NWBRA";
            vm.ValidateErrors();
            Assert.Contains("4 znaki", vm.ErrorMessage);
        }

        [Fact]
        public void AnAgeGroupEndingBeforeItStartsIsRefused()
        {
            var model = new AgeGroupsModel(ea);
            // AgeFrom equal to AgeTo (60 and 60) passes; only an AgeTo below AgeFrom, such as 59
            // next, is refused.
            var vm = new AgeGroupEditableVM(model.AddNewDirtyRow(), null) { Name = "5-latki", AgeFrom = 60, AgeTo = 60 };
            vm.ValidateErrors();
            Assert.False(vm.HasError);

            vm.AgeTo = 59;
            vm.ValidateErrors();
            Assert.Contains("Wiek Do", vm.ErrorMessage);
        }

        [Fact]
        public void SaveRollsBackAnEditOfANotEditableJobTitle()
        {
            var model = new JobTitlesModel(ea);
            var row = model.AddNewDirtyRow();
            row.name = "Dyrektor";
            row.kind = JobTitleEditableVM.KIND_NOT_EDITABLE;
            // AcceptChanges makes the job title a stored, unchanged row, so the rename that
            // follows is an edit that Save has to undo.
            model.Table.AcceptChanges();
            Assert.True(new JobTitleEditableVM(row, null).IsReadOnly);
            row.name = "Prezes";

            // Nothing is left to write, so the adapter never opens this connection.
            model.Save(new ConnectionParameters(new SqlConnection("Data Source=(local);Initial Catalog=none")));

            // After Save the row is unchanged and holds its accepted name "Dyrektor" again.
            Assert.Equal(DataRowState.Unchanged, row.RowState);
            Assert.Equal("Dyrektor", row.name);
            Assert.False(model.HasChanges());
        }

        [Fact]
        public void SeedingASchoolAddsItsGroupsAndTheCommonJobTitles()
        {
            var data = KDictionaryInitialValues.ReadDataFile(InitialPackageKind.School);
            // The whole data file, read with no package argument, gives the expected lists to
            // compare against.
            var file = KDictionaryInitialValues.ReadDataFile();
            var jobTitles = new JobTitlesModel(ea);
            var patientGroups = new PatientGroupsModel(ea);

            jobTitles.AddInitialValues(data);
            patientGroups.AddInitialValues(data);

            // The seeded job titles equal the file's Common list, names and kinds in order, even
            // for the School package.
            Assert.Equal(file.Common.JobTitles.Select(x => (x.Name, x.Kind)), jobTitles.Table.Select(x => (x.name, x.kind)));
            Assert.Equal(file.School.PatientGroups.Select(x => x.Name), patientGroups.Table.Select(x => x.name));
            Assert.All(patientGroups.Table, x => Assert.Equal(DataRowState.Added, x.RowState));
            Assert.True(jobTitles.HasChanges());
        }

        [Fact]
        public void WithNoPackageOnlyTheCommonDataIsSeeded()
        {
            var data = KDictionaryInitialValues.ReadDataFile(InitialPackageKind.None);
            var patientGroups = new PatientGroupsModel(ea);
            patientGroups.AddInitialValues(data);

            // With no package the data has no patient groups, so the model's table stays empty.
            Assert.Null(data.PatientGroups);
            Assert.Empty(patientGroups.Table);
        }
    }
}
