/*
 * Maps user custom fields from JSON keys that differ from the property names, and parses the
 * stored birth date.
 */
using System;
using System.Globalization;
using System.Text.Json.Serialization;

namespace TelvoFen.Shared.Models.User
{
    public class UserCustomFieldsModel
    {
        [JsonPropertyName("UserPhoneInWhiteList")]
        public bool UserPhoneNumberInWhiteList { get; set; }

        [JsonPropertyName("Gender")]
        public string GenderCode { get; set; }
        public string GenderName { get; set; }

        [JsonPropertyName("DateOfBirth")]
        public string DateOfBirth { get; set; }

        [JsonPropertyName("CallingCode-ContactPhone")]
        public string CallingCodeContactPhone { get; set; }


        [JsonPropertyName("Contact-Phone")]
        public string ContactPhone { get; set; }

        /// <summary>
        /// Accepts only the exact yyyy-MM-dd form: "1990-05-17" gives 17 May 1990, while null,
        /// "17/05/1990" or any other text gives DateTime.MinValue.
        /// </summary>
        public DateTime GetDateOfBirth()
        {
            DateTime.TryParseExact(DateOfBirth, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var result);
            return result;
        }
    }
}
