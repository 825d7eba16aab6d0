#!/bin/sh
# Seeds Mono's registry with the stock Windows keys the program reads (stands in for a Windows
# host's registry): HKLM .NET Framework NDP version keys, HKCU Control Panel\Desktop LogPixels,
# HKCU Software\Microsoft (the key only) and HKCR .<ext> Content Type. Never the program's own keys.
# Usage: seed-registry.sh [HOME]   (default $HOME). Idempotent.
set -e
H=${1:-$HOME}
M=/etc/mono/registry/LocalMachine
C=/etc/mono/registry/ClassesRoot
U=$H/.mono/registry/CurrentUser

# Mono's layout: a key is a lower-case folder; its values are in values.xml.
val() # dir name type data
{
    mkdir -p "$1"
    printf '<values>\n<value name="%s"\ntype="%s">%s</value>\n</values>\n' "$2" "$3" "$4" > "$1/values.xml"
}

mkdir -p "$M/software/microsoft/net framework setup/ndp/v3.5" \
         "$M/software/microsoft/net framework setup/ndp/v4" \
         "$U/software/microsoft"
val "$U/control panel/desktop" LogPixels int 96

while read ext type; do
    val "$C/$ext" "Content Type" string "$type"
done <<EOF
.jpg image/jpeg
.jpeg image/jpeg
.gif image/gif
.bmp image/bmp
.png image/png
.tif image/tiff
.mp3 audio/mpeg
.wma audio/x-ms-wma
.wav audio/wav
.flac audio/x-flac
.m4a audio/mp4
.avi video/avi
.mpg video/mpeg
.mpeg video/mpeg
.mpe video/mpeg
.wmv video/x-ms-wmv
.asf video/x-ms-asf
.asx video/x-ms-asf
.mov video/quicktime
.mkv video/x-matroska
.mp4 video/mp4
.3gp video/3gpp
.3gpp video/3gpp
.ts video/vnd.dlna.mpeg-tts
.doc application/msword
.docx application/vnd.openxmlformats-officedocument.wordprocessingml.document
.ppt application/vnd.ms-powerpoint
.pptx application/vnd.openxmlformats-officedocument.presentationml.presentation
.xls application/vnd.ms-excel
.xlsx application/vnd.openxmlformats-officedocument.spreadsheetml.sheet
.htm text/html
.html text/html
.pdf application/pdf
.txt text/plain
.zip application/x-zip-compressed
EOF
