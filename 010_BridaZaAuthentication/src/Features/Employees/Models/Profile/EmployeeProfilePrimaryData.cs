namespace BridaZa.Authentication.Features.Employees.Models.Profile
{
    /// <summary>
    /// Podstawowe dane profilu pracownika dostarczane do obsługi
    /// w "Employee" kontrolerze.
    /// </summary>
    public class EmployeeProfilePrimaryData
    {
        /// <summary>
        /// Id is set only at construction; the other fields stay editable.
        /// </summary>
        public int Id { get; }
        public string Firstname { get; set; }
        public string Surename { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Status { get; set; }
        public string Login { get; set; }
        /// <summary>
        /// Metadane przechowywana informacja o statusie zmiany loginu.
        /// </summary>
        public string LoginChangeStatus { get; set; }
        /// <summary>
        /// Stare hasło.
        /// </summary>

        public string OldPassword { get; set; }
        /// <summary>
        /// Nowe hasło.
        /// </summary>
        public string NewPassword1 { get; set; }
        /// <summary>
        /// Powtórzenie nowego hasła.
        /// </summary>
        public string NewPassword2 { get; set; }
    }
}
