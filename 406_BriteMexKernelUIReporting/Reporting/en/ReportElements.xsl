<?xml version="1.0" encoding="utf-8"?>
<!-- Turns an XML value template (406 Template: a Report with its HTML title and description, and Sections of Rows of
     Cells whose values the report has filled in) into the XHTML page the report shows and prints. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns="http://www.w3.org/1999/xhtml">
  <xsl:output method="xml" indent="yes" omit-xml-declaration="yes" />

  <xsl:template match="/Report">
    <html>
      <head>
        <meta name="title" content="{HTML/@metaTitle}" />
        <meta name="description" content="{HTML/@description}" />
        <title><xsl:value-of select="HTML/@metaTitle" /></title>
      </head>
      <body>
        <h1><xsl:value-of select="HTML/@metaTitle" /></h1>
        <xsl:apply-templates select="Section" />
      </body>
    </html>
  </xsl:template>

  <xsl:template match="Section">
    <h2><xsl:value-of select="@title" /></h2>
    <table>
      <xsl:apply-templates select="Row" />
    </table>
  </xsl:template>

  <xsl:template match="Row">
    <tr>
      <xsl:for-each select="Cell">
        <td><xsl:value-of select="." /></td>
      </xsl:for-each>
    </tr>
  </xsl:template>
</xsl:stylesheet>
