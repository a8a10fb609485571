/*
 * Types for JSON responses. RegistrationResult reads the "hash" and "key" fields. AppKey describes
 * a license key record, including seats, status, creation and optional expiry.
 */
using System;
using Newtonsoft.Json;
using RenneVan;
using System.Windows;

namespace LorlaTia.DataClasses
{
    public class RegistrationResult
    {
        [JsonProperty(PropertyName = "hash")]
        public string Hash { get; set; }
        [JsonProperty(PropertyName = "key")]
        public string Key { get; set; }
    }

    public class AppKey
    {
        public int id { get; set; }
        public int Seats { get; set; }
        public int ProductId { get; set; }
        public int Count { get; set; }
        public string Code { get; set; }
        public int Status { get; set; }
        public DateTime CreatedAt { get; set; }
        public string Notes { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// Nullable, so a missing or null expiry reads as null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? ExpiresAt { get; set; }

        public string Edition { get; set; }
        public string Domain { get; set; }

        public int LicenseType { get; set; }
        public string Label { get; set; }
    }
}
