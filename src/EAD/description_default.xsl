<?xml version="1.0" encoding="utf-8"?>
<!-- Default stylesheet for the description pages of a finding aid: the collection-level
     description, that is everything in archdesc but the contents list (dsc), as simple HTML.
     Reads EAD 2002 with or without the EAD namespace; elements are matched by local name. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">

    <xsl:output method="html" encoding="utf-8" indent="yes"/>

    <xsl:template match="/">
        <html>
            <head>
                <title><xsl:value-of select="normalize-space(/*/*[local-name()='eadheader']/*[local-name()='filedesc']/*[local-name()='titlestmt']/*[local-name()='titleproper'])"/></title>
            </head>
            <body>
                <h1><xsl:value-of select="normalize-space(/*/*[local-name()='eadheader']/*[local-name()='filedesc']/*[local-name()='titlestmt']/*[local-name()='titleproper'])"/></h1>
                <xsl:apply-templates select="/*/*[local-name()='archdesc']/*[local-name()!='dsc']"/>
            </body>
        </html>
    </xsl:template>

    <!-- The templates below are the same in the three default stylesheets. -->

    <!-- A section of archdesc: its head, or a heading from its name, then its content. -->
    <xsl:template match="*[local-name()='archdesc']/*" priority="1">
        <div class="{local-name()}">
            <xsl:if test="not(*[local-name()='head'])">
                <h2><xsl:call-template name="label"/></h2>
            </xsl:if>
            <xsl:apply-templates/>
        </div>
    </xsl:template>

    <!-- The collection-level summary as a table of label and value. -->
    <xsl:template match="*[local-name()='archdesc']/*[local-name()='did']" priority="2">
        <div class="did">
            <h2>
                <xsl:choose>
                    <xsl:when test="*[local-name()='head']">
                        <xsl:value-of select="normalize-space(*[local-name()='head'])"/>
                    </xsl:when>
                    <xsl:otherwise>Descriptive Summary</xsl:otherwise>
                </xsl:choose>
            </h2>
            <table>
                <xsl:for-each select="*[local-name()!='head']">
                    <tr>
                        <th align="left" valign="top"><xsl:call-template name="label"/></th>
                        <td><xsl:apply-templates/></td>
                    </tr>
                </xsl:for-each>
            </table>
        </div>
    </xsl:template>

    <xsl:template match="*[local-name()='archdesc']/*/*[local-name()='head']" priority="2">
        <h2><xsl:apply-templates/></h2>
    </xsl:template>

    <xsl:template match="*[local-name()='head']">
        <h3><xsl:apply-templates/></h3>
    </xsl:template>

    <!-- A component of the contents list: containers, title and date, then its notes and the
         components inside it, indented. -->
    <xsl:template match="*[local-name()='c' or starts-with(local-name(), 'c0') or starts-with(local-name(), 'c1')]" priority="2">
        <div class="component" style="margin-left: 1.5em">
            <p>
                <xsl:for-each select="*[local-name()='did']/*[local-name()='container']">
                    <xsl:value-of select="normalize-space(concat(@type, ' ', .))"/>
                    <xsl:choose>
                        <xsl:when test="position() != last()">, </xsl:when>
                        <xsl:otherwise>: </xsl:otherwise>
                    </xsl:choose>
                </xsl:for-each>
                <b><xsl:apply-templates select="*[local-name()='did']/*[local-name()='unittitle']"/></b>
                <xsl:for-each select="*[local-name()='did']/*[local-name()='unitdate']">
                    <xsl:text>, </xsl:text>
                    <xsl:apply-templates/>
                </xsl:for-each>
            </p>
            <xsl:for-each select="*[local-name()='did']/*[local-name()!='container' and local-name()!='unittitle' and local-name()!='unitdate' and local-name()!='head']">
                <p><xsl:apply-templates/></p>
            </xsl:for-each>
            <xsl:apply-templates select="*[local-name()!='did']"/>
        </div>
    </xsl:template>

    <xsl:template match="*[local-name()='p']">
        <p><xsl:apply-templates/></p>
    </xsl:template>

    <xsl:template match="*[local-name()='list']">
        <ul><xsl:apply-templates/></ul>
    </xsl:template>

    <xsl:template match="*[local-name()='item' or local-name()='defitem']">
        <li><xsl:apply-templates/></li>
    </xsl:template>

    <xsl:template match="*[local-name()='chronlist']">
        <table><xsl:apply-templates/></table>
    </xsl:template>

    <xsl:template match="*[local-name()='chronitem']">
        <tr>
            <td valign="top"><xsl:apply-templates select="*[local-name()='date']"/></td>
            <td><xsl:apply-templates select="*[local-name()!='date']"/></td>
        </tr>
    </xsl:template>

    <xsl:template match="*[local-name()='event']">
        <div><xsl:apply-templates/></div>
    </xsl:template>

    <!-- Index terms of controlaccess, one a line. -->
    <xsl:template match="*[local-name()='controlaccess']/*[local-name()!='head' and local-name()!='p' and local-name()!='controlaccess']">
        <div><xsl:apply-templates/></div>
    </xsl:template>

    <xsl:template match="*[local-name()='lb']">
        <br/>
    </xsl:template>

    <xsl:template match="*[local-name()='emph']">
        <xsl:choose>
            <xsl:when test="@render='bold'"><b><xsl:apply-templates/></b></xsl:when>
            <xsl:otherwise><i><xsl:apply-templates/></i></xsl:otherwise>
        </xsl:choose>
    </xsl:template>

    <xsl:template match="*[local-name()='title']">
        <i><xsl:apply-templates/></i>
    </xsl:template>

    <!-- The label attribute, else an English name for the element. -->
    <xsl:template name="label">
        <xsl:variable name="name" select="local-name()"/>
        <xsl:choose>
            <xsl:when test="@label"><xsl:value-of select="@label"/></xsl:when>
            <xsl:when test="$name='unittitle'">Title</xsl:when>
            <xsl:when test="$name='unitdate'">Dates</xsl:when>
            <xsl:when test="$name='unitid'">Identifier</xsl:when>
            <xsl:when test="$name='origination'">Creator</xsl:when>
            <xsl:when test="$name='physdesc'">Extent</xsl:when>
            <xsl:when test="$name='repository'">Repository</xsl:when>
            <xsl:when test="$name='abstract'">Abstract</xsl:when>
            <xsl:when test="$name='langmaterial'">Language</xsl:when>
            <xsl:when test="$name='physloc'">Location</xsl:when>
            <xsl:when test="$name='materialspec'">Material</xsl:when>
            <xsl:when test="$name='container'">Container</xsl:when>
            <xsl:when test="$name='note'">Note</xsl:when>
            <xsl:when test="$name='did'">Descriptive Summary</xsl:when>
            <xsl:when test="$name='bioghist'">Biographical / Historical Note</xsl:when>
            <xsl:when test="$name='scopecontent'">Scope and Content</xsl:when>
            <xsl:when test="$name='arrangement'">Arrangement</xsl:when>
            <xsl:when test="$name='controlaccess'">Subject Terms</xsl:when>
            <xsl:when test="$name='accessrestrict'">Access Restrictions</xsl:when>
            <xsl:when test="$name='userestrict'">Use Restrictions</xsl:when>
            <xsl:when test="$name='acqinfo'">Acquisition Information</xsl:when>
            <xsl:when test="$name='custodhist'">Custodial History</xsl:when>
            <xsl:when test="$name='prefercite'">Preferred Citation</xsl:when>
            <xsl:when test="$name='relatedmaterial'">Related Material</xsl:when>
            <xsl:when test="$name='separatedmaterial'">Separated Material</xsl:when>
            <xsl:when test="$name='processinfo'">Processing Information</xsl:when>
            <xsl:when test="$name='odd'">Other Descriptive Data</xsl:when>
            <xsl:when test="$name='descgrp'">Administrative Information</xsl:when>
            <xsl:when test="$name='dsc'">Contents List</xsl:when>
            <xsl:otherwise><xsl:value-of select="$name"/></xsl:otherwise>
        </xsl:choose>
    </xsl:template>

</xsl:stylesheet>
