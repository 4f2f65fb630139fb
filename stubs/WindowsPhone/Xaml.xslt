<?xml version="1.0" encoding="utf-8"?>
<!-- Stand-in for the Windows Phone SDK's build part: the generated half of a .xaml's class, a field for each x:Name
     and InitializeComponent(), which loads the .xaml and finds each field. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text" />
  <xsl:param name="Component" />

  <xsl:template match="/*">
    <xsl:variable name="name">
      <xsl:call-template name="last">
        <xsl:with-param name="text" select="@x:Class" />
      </xsl:call-template>
    </xsl:variable>
    <xsl:text>namespace </xsl:text>
    <xsl:value-of select="substring(@x:Class, 1, string-length(@x:Class) - string-length($name) - 1)" />
    <xsl:text>&#10;{&#10;    public partial class </xsl:text>
    <xsl:value-of select="$name" />
    <xsl:text>&#10;    {&#10;</xsl:text>
    <xsl:for-each select="//*[@x:Name]">
      <xsl:text>        internal </xsl:text>
      <xsl:call-template name="type" />
      <xsl:value-of select="concat(' ', @x:Name, ';&#10;')" />
    </xsl:for-each>
    <xsl:text>&#10;        public void InitializeComponent()&#10;        {&#10;</xsl:text>
    <xsl:value-of select="concat('            System.Windows.Application.LoadComponent(this, new System.Uri(&quot;', $Component, '&quot;, System.UriKind.Relative));&#10;')" />
    <xsl:for-each select="//*[@x:Name]">
      <xsl:value-of select="concat('            this.', @x:Name, ' = (')" />
      <xsl:call-template name="type" />
      <xsl:value-of select="concat(')this.FindName(&quot;', @x:Name, '&quot;);&#10;')" />
    </xsl:for-each>
    <xsl:text>        }&#10;    }&#10;}&#10;</xsl:text>
  </xsl:template>

  <xsl:template name="last">
    <xsl:param name="text" />
    <xsl:choose>
      <xsl:when test="contains($text, '.')">
        <xsl:call-template name="last">
          <xsl:with-param name="text" select="substring-after($text, '.')" />
        </xsl:call-template>
      </xsl:when>
      <xsl:otherwise>
        <xsl:value-of select="$text" />
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <xsl:template name="type">
    <xsl:text>global::</xsl:text>
    <xsl:choose>
      <xsl:when test="starts-with(namespace-uri(), 'clr-namespace:')">
        <xsl:value-of select="substring-before(concat(substring-after(namespace-uri(), 'clr-namespace:'), ';'), ';')" />
      </xsl:when>
      <xsl:otherwise>System.Windows.Controls</xsl:otherwise>
    </xsl:choose>
    <xsl:value-of select="concat('.', local-name())" />
  </xsl:template>
</xsl:stylesheet>
