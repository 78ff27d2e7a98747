/*
 * Checks that a sheet built like the game's config managers reads its rows from a CSV resource and
 * turns cells into the game's own types through CustomParsers.
 */
using System.Collections.Generic;
using System.Linq;
using BigInteger = System.Numerics.BigInteger;
using GalaxyMerge.Model;
using GalaxyMerge.Utils;
using SwiftGoogleSheetParser;
using UnityEngine;
using Xunit;

namespace GalaxyMerge.Tests
{
    /// <summary>
    /// One CSV row. Each field is filled from the column with the same name, and GetById looks the
    /// row up by Id.
    /// </summary>
    public class CellRow : IUniqueItem
    {
        public string Id;
        public SerializedBigInteger Gold;
        public FloatRange Range;
        public Vector2 Offset;
        public SerializedBigInteger[] Prices;
        public float[] Steps;
        public string UniqueId => Id;
    }

    /// <summary>
    /// A sheet like the game's config managers, over its own rows.
    /// </summary>
    public class CellSheet : SheetDictionarySingleton<CellRow, CellSheet>
    {
        /// <summary>
        /// Rows are loaded from resources under this folder. The test registers its CSV as
        /// "Tests/Cells/rows" inside it.
        /// </summary>
        protected override string ResourcesFolder => "Tests/Cells";

        /// <summary>
        /// Without these parsers the BigInteger, range, vector and array cells would not become the
        /// game's types.
        /// </summary>
        protected override ICustomStringParser[] GetCustomParsers()
        {
            return CustomParsers.Parsers;
        }

        /// <summary>
        /// Left empty, so nothing extra happens after the rows load.
        /// </summary>
        public override void OnItemsDownloaded(List<CellRow> items)
        {
        }
    }

    [Collection("Game")]
    public class SheetCellsTests
    {
        [Fact]
        public void CellsOfTheGamesOwnTypesAreParsed()
        {
            // "|" joins the two parts of a range or vector, and ";" joins array items. The spaces
            // around the range cell check that the values are trimmed.
            EngineHost.RegisterResource("Tests/Cells/rows", new TextAsset(
                "Id,Gold,Range,Offset,Prices,Steps\nrow,123456789012345678901234567890, 0.25|1.5 ,-2|0.5,1;22;333,0.5;2\n"));

            // A fresh sheet instance reads the registered resource when the row is asked for.
            var row = ScriptableObject.CreateInstance<CellSheet>().GetById("row");

            Assert.Equal(BigInteger.Parse("123456789012345678901234567890"), row.Gold.GetValue());
            Assert.Equal((0.25f, 1.5f), (row.Range.Min, row.Range.Max));
            Assert.Equal((-2f, 0.5f), (row.Offset.x, row.Offset.y));
            Assert.Equal(new BigInteger[] { 1, 22, 333 }, row.Prices.Select(p => p.GetValue()));
            Assert.Equal(new[] { 0.5f, 2f }, row.Steps);
        }
    }
}
