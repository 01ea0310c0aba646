/*
 * Builds a Word document entirely in memory with the Open XML SDK and returns it as a new
 * MemoryStream. CreateBinder opens a WordprocessingDocument over a scratch stream and lets
 * CreateParts attach each part under a fixed relationship id, each filled by its own Generate
 * method. It then copies the finished bytes into the stream it returns. The extended-properties
 * generator writes fixed statistics and application metadata as literal text rather than values
 * counted from the content.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Localization;
using AlveNix.Shared.Localization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Wordprocessing;

namespace AlveNix.Shared
{
    public static partial class MeetingBinder
    {
        /// <summary>
        /// Returns a separate stream because the scratch stream is disposed on leaving the using
        /// block. The caller owns the returned stream and must dispose it. Its Position is left at
        /// the end after CopyTo, so a caller must rewind to 0 before reading.
        /// </summary>
        public static MemoryStream CreateBinder(
            ZenleRenMeeting thisEntry,
            IStringLocalizer<alveNixStrings> Loc)
        {
            MemoryStream bin = new MemoryStream();

            using (MemoryStream mem = new MemoryStream())
            {
                // The package must be disposed before mem is read, because disposal is what
                // flushes every part and the zip directory into mem. Reading earlier would yield
                // an incomplete package.
                using (
                    WordprocessingDocument package = WordprocessingDocument.Create(
                        mem,
                        WordprocessingDocumentType.Document
                    )
                )
                {
                    CreateParts(package);
                }
                // After writing, mem's position sits at its end. Without the rewind, CopyTo would
                // copy zero bytes and the returned stream would be empty.
                mem.Position = 0;
                mem.CopyTo(bin);
            }
            return bin;
        }

        // Adds all parts to the WordprocessingDocument.
        public static void CreateParts(WordprocessingDocument document)
        {
            // Relationship ids are scoped to the part that owns them. So this package-level "rId3"
            // does not clash with the "rId3" given to the settings part under the main document
            // part.
            ExtendedFilePropertiesPart extendedFilePropertiesPart1 =
                document.AddNewPart<ExtendedFilePropertiesPart>("rId3");
            GenerateExtendedFilePropertiesPart1Content(extendedFilePropertiesPart1);

            // The main document part is created before the parts below because they are all added
            // as its children. Their ids, rId1 through rId13, must stay unique within this one
            // part.
            MainDocumentPart mainDocumentPart1 = document.AddMainDocumentPart();
            GenerateMainDocumentPart1Content(mainDocumentPart1);

            ThemePart themePart1 = mainDocumentPart1.AddNewPart<ThemePart>("rId13");
            GenerateThemePart1Content(themePart1);

            DocumentSettingsPart documentSettingsPart1 = mainDocumentPart1.AddNewPart<DocumentSettingsPart>("rId3");
            GenerateDocumentSettingsPart1Content(documentSettingsPart1);

            // The content type is passed explicitly here, unlike the typed parts whose content
            // type the SDK supplies.
            ImagePart imagePart1 = mainDocumentPart1.AddNewPart<ImagePart>("image/png", "rId7");
            GenerateImagePart1Content(imagePart1);

            FontTablePart fontTablePart1 = mainDocumentPart1.AddNewPart<FontTablePart>("rId12");
            GenerateFontTablePart1Content(fontTablePart1);

            StyleDefinitionsPart styleDefinitionsPart1 = mainDocumentPart1.AddNewPart<StyleDefinitionsPart>("rId2");
            GenerateStyleDefinitionsPart1Content(styleDefinitionsPart1);

            // The custom XML part takes an explicit content type, "application/xml".
            CustomXmlPart customXmlPart1 = mainDocumentPart1.AddNewPart<CustomXmlPart>("application/xml", "rId1");
            GenerateCustomXmlPart1Content(customXmlPart1);

            // This part hangs off the custom XML part, not the main document part, so its "rId1"
            // lives in a separate id space from the main part's "rId1".
            CustomXmlPropertiesPart customXmlPropertiesPart1 = customXmlPart1.AddNewPart<CustomXmlPropertiesPart>("rId1");
            GenerateCustomXmlPropertiesPart1Content(customXmlPropertiesPart1);

            EndnotesPart endnotesPart1 = mainDocumentPart1.AddNewPart<EndnotesPart>("rId6");
            GenerateEndnotesPart1Content(endnotesPart1);

            FooterPart footerPart1 = mainDocumentPart1.AddNewPart<FooterPart>("rId11");
            GenerateFooterPart1Content(footerPart1);

            FootnotesPart footnotesPart1 = mainDocumentPart1.AddNewPart<FootnotesPart>("rId5");
            GenerateFootnotesPart1Content(footnotesPart1);

            HeaderPart headerPart1 = mainDocumentPart1.AddNewPart<HeaderPart>("rId10");
            GenerateHeaderPart1Content(headerPart1);

            WebSettingsPart webSettingsPart1 = mainDocumentPart1.AddNewPart<WebSettingsPart>("rId4");
            GenerateWebSettingsPart1Content(webSettingsPart1);

            // The true flag marks each target as external, so only the URI is recorded and no part
            // is created. rId8 and rId9 fill the two gaps in the main part's id sequence, and
            // reusing an id already taken above would make the call fail.
            mainDocumentPart1.AddHyperlinkRelationship(new Uri("https://www.meetingvendor.example", UriKind.Absolute), true, "rId8");
            mainDocumentPart1.AddHyperlinkRelationship(new Uri("mailto:contact@meetingvendor.example", UriKind.Absolute), true, "rId9");

            // Runs last, after every part has been attached to the package.
            SetPackageProperties(document);
        }

        // Generates content of extendedFilePropertiesPart1.
        private static void GenerateExtendedFilePropertiesPart1Content(ExtendedFilePropertiesPart extendedFilePropertiesPart1) 
        {
            // The vt namespace is declared on the root so the variant-type children of
            // HeadingPairs and TitlesOfParts below serialize with that prefix.
            DocumentFormat.OpenXml.ExtendedProperties.Properties properties1 = new DocumentFormat.OpenXml.ExtendedProperties.Properties();
            properties1.AddNamespaceDeclaration("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
            DocumentFormat.OpenXml.ExtendedProperties.Template template1 = new DocumentFormat.OpenXml.ExtendedProperties.Template();
            // These statistics are constant strings written as text. They are not derived from the
            // document body, so editing the content does not update them.
            template1.Text = "Normal";
            DocumentFormat.OpenXml.ExtendedProperties.TotalTime totalTime1 = new DocumentFormat.OpenXml.ExtendedProperties.TotalTime();
            totalTime1.Text = "20";
            DocumentFormat.OpenXml.ExtendedProperties.Pages pages1 = new DocumentFormat.OpenXml.ExtendedProperties.Pages();
            pages1.Text = "9";
            DocumentFormat.OpenXml.ExtendedProperties.Words words1 = new DocumentFormat.OpenXml.ExtendedProperties.Words();
            words1.Text = "420";
            DocumentFormat.OpenXml.ExtendedProperties.Characters characters1 = new DocumentFormat.OpenXml.ExtendedProperties.Characters();
            characters1.Text = "2396";
            DocumentFormat.OpenXml.ExtendedProperties.Application application1 = new DocumentFormat.OpenXml.ExtendedProperties.Application();
            application1.Text = "Microsoft Office Word";
            DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity documentSecurity1 = new DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity();
            documentSecurity1.Text = "0";
            DocumentFormat.OpenXml.ExtendedProperties.Lines lines1 = new DocumentFormat.OpenXml.ExtendedProperties.Lines();
            lines1.Text = "19";
            DocumentFormat.OpenXml.ExtendedProperties.Paragraphs paragraphs1 = new DocumentFormat.OpenXml.ExtendedProperties.Paragraphs();
            paragraphs1.Text = "5";
            DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop scaleCrop1 = new DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop();
            scaleCrop1.Text = "false";

            DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs headingPairs1 = new DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs();

            // Size must equal the number of variants appended, here 2. They form one name/count
            // pair: the heading "Title" followed by the count 1.
            DocumentFormat.OpenXml.VariantTypes.VTVector vTVector1 = new DocumentFormat.OpenXml.VariantTypes.VTVector() { BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Variant, Size = (UInt32Value)2U };

            DocumentFormat.OpenXml.VariantTypes.Variant variant1 = new DocumentFormat.OpenXml.VariantTypes.Variant();
            DocumentFormat.OpenXml.VariantTypes.VTLPSTR vTLPSTR1 = new DocumentFormat.OpenXml.VariantTypes.VTLPSTR();
            vTLPSTR1.Text = "Title";

            variant1.Append(vTLPSTR1);

            DocumentFormat.OpenXml.VariantTypes.Variant variant2 = new DocumentFormat.OpenXml.VariantTypes.Variant();
            DocumentFormat.OpenXml.VariantTypes.VTInt32 vTInt321 = new DocumentFormat.OpenXml.VariantTypes.VTInt32();
            // This count says how many entries of TitlesOfParts belong to the "Title" heading. It
            // has to match the single entry in the vector below.
            vTInt321.Text = "1";

            variant2.Append(vTInt321);

            vTVector1.Append(variant1);
            vTVector1.Append(variant2);

            headingPairs1.Append(vTVector1);

            DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts titlesOfParts1 = new DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts();

            // Size is 1 to match the single string appended to this vector. It is also the total
            // implied by the one heading pair above.
            DocumentFormat.OpenXml.VariantTypes.VTVector vTVector2 = new DocumentFormat.OpenXml.VariantTypes.VTVector() { BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Lpstr, Size = (UInt32Value)1U };
            DocumentFormat.OpenXml.VariantTypes.VTLPSTR vTLPSTR2 = new DocumentFormat.OpenXml.VariantTypes.VTLPSTR();
            vTLPSTR2.Text = "";

            vTVector2.Append(vTLPSTR2);

            titlesOfParts1.Append(vTVector2);
            DocumentFormat.OpenXml.ExtendedProperties.Company company1 = new DocumentFormat.OpenXml.ExtendedProperties.Company();
            company1.Text = "";
            DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate linksUpToDate1 = new DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate();
            linksUpToDate1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.CharactersWithSpaces charactersWithSpaces1 = new DocumentFormat.OpenXml.ExtendedProperties.CharactersWithSpaces();
            charactersWithSpaces1.Text = "2811";
            DocumentFormat.OpenXml.ExtendedProperties.SharedDocument sharedDocument1 = new DocumentFormat.OpenXml.ExtendedProperties.SharedDocument();
            sharedDocument1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged hyperlinksChanged1 = new DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged();
            hyperlinksChanged1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion applicationVersion1 = new DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion();
            applicationVersion1.Text = "16.0000";

            // Children are appended in the order the extended-properties schema defines.
            // Reordering these calls can produce a part that stricter readers reject.
            properties1.Append(template1);
            properties1.Append(totalTime1);
            properties1.Append(pages1);
            properties1.Append(words1);
            properties1.Append(characters1);
            properties1.Append(application1);
            properties1.Append(documentSecurity1);
            properties1.Append(lines1);
            properties1.Append(paragraphs1);
            properties1.Append(scaleCrop1);
            properties1.Append(headingPairs1);
            properties1.Append(titlesOfParts1);
            properties1.Append(company1);
            properties1.Append(linksUpToDate1);
            properties1.Append(charactersWithSpaces1);
            properties1.Append(sharedDocument1);
            properties1.Append(hyperlinksChanged1);
            properties1.Append(applicationVersion1);

            // Assigning the root element attaches the tree to the part. The SDK writes it out when
            // the package is saved on disposal in CreateBinder.
            extendedFilePropertiesPart1.Properties = properties1;
        }

    }
}
