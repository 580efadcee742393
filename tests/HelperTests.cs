/*
 * Checks two helpers without a database: the Shamsi date text, called both as a static method and
 * as a DateTime extension, and the typed getters of FinancialReportingDataReader, read from
 * one-row readers built in memory.
 */
using System;
using System.Data;
using CaldaNia.FinancialReporting;
using DPA.CommonLibrary;
using Xunit;

namespace CaldaNia.Tests
{
    public class HelperTests
    {
        [Fact]
        public void ToShamsi_gives_the_persian_date_padded_as_stored()
        {
            // The text is yyyy/MM/dd and zero-padded. 2024-03-20 is 1403/01/01, the day before it
            // is the last day of 1402, and 2025-03-20 is 1403/12/30.
            Assert.Equal("1403/01/01", AHelper.ToShamsi(new DateTime(2024, 3, 20)));
            Assert.Equal("1402/12/29", new DateTime(2024, 3, 19).ToShamsi());
            Assert.Equal("1403/12/30", DORSANEX.CommonLibrary.AHelper.ToShamsi(new DateTime(2025, 3, 20)));
        }

        /// <summary>
        /// Column V takes the value's type, or object for DBNull. The reader comes back already
        /// positioned on its single row.
        /// </summary>
        private static IDataReader Row(object value)
        {
            DataTable table = new DataTable();
            table.Columns.Add("V", value == DBNull.Value ? typeof(object) : value.GetType());
            table.Rows.Add(value);
            IDataReader reader = table.CreateDataReader();
            reader.Read();
            return reader;
        }

        [Fact]
        public void DataReader_converts_values_and_maps_DBNull_only_for_nullable_getters()
        {
            // Getters convert from other types: long to int, double to decimal, int to bool.
            // DBNull gives null only for the nullable, string and byte-array getters.
            Assert.Equal(7, FinancialReportingDataReader.GetInt32(Row(7L), "V"));
            Assert.Equal((byte)3, FinancialReportingDataReader.GetByte(Row(3), "V"));
            Assert.Equal(2.5m, FinancialReportingDataReader.GetDecimal(Row(2.5), "V"));
            Assert.True(FinancialReportingDataReader.GetBoolean(Row(1), "V"));
            Assert.Null(FinancialReportingDataReader.GetNullableInt32(Row(DBNull.Value), "V"));
            Assert.Null(FinancialReportingDataReader.GetNullableGuid(Row(DBNull.Value), "V"));
            Assert.Null(FinancialReportingDataReader.GetString(Row(DBNull.Value), "V"));
            Assert.Null(FinancialReportingDataReader.GetBytes(Row(DBNull.Value), "V"));
            Assert.Throws<InvalidCastException>(() => FinancialReportingDataReader.GetInt32(Row(DBNull.Value), "V"));
            Assert.Throws<InvalidCastException>(() => FinancialReportingDataReader.GetGuid(Row(DBNull.Value), "V"));
            Assert.Throws<ArgumentException>(() => FinancialReportingDataReader.GetString(Row(1), "Missing"));
        }
    }
}
