/*
 * Stand-in for the TSC label printer library TSCLib.dll (the printer and its driver can't be had
 * here): only the functions the project calls. Each call appends the printer command it stands for
 * (TSPL) to a file: $TSCLIB_OUT when set, else TSCLib.prn in the current directory.
 * Build: gcc -shared -fPIC -o libTSCLib.so tsclib.c   (Mono finds libTSCLib.so next to the exe)
 */
#include <stdio.h>
#include <stdlib.h>

static FILE *port;

int openport(const char *printer)
{
    const char *file = getenv("TSCLIB_OUT");
    port = fopen(file && *file ? file : "TSCLib.prn", "a");
    if (!port)
        return 0;
    fprintf(port, "OPENPORT \"%s\"\n", printer ? printer : "");
    return 1;
}

int closeport(void)
{
    if (!port)
        return 0;
    fprintf(port, "CLOSEPORT\n");
    fclose(port);
    port = NULL;
    return 1;
}

int setup(const char *width, const char *height, const char *speed, const char *density,
          const char *sensor, const char *vertical, const char *pchar)
{
    if (!port)
        return 0;
    fprintf(port, "SIZE %s mm, %s mm\nSPEED %s\nDENSITY %s\n", width, height, speed, density);
    /* sensor 0: gap sensor, 1: black mark; vertical = gap/mark height, pchar = its offset */
    fprintf(port, "%s %s mm, %s mm\n", sensor && sensor[0] == '1' ? "BLINE" : "GAP", vertical, pchar);
    return 1;
}

int clearbuffer(void)
{
    if (!port)
        return 0;
    fprintf(port, "CLS\n");
    return 1;
}

int barcode(const char *x, const char *y, const char *type, const char *height, const char *readable,
            const char *rotation, const char *narrow, const char *wide, const char *code)
{
    if (!port)
        return 0;
    fprintf(port, "BARCODE %s,%s,\"%s\",%s,%s,%s,%s,%s,\"%s\"\n", x, y, type, height, readable, rotation,
            narrow, wide, code ? code : "");
    return 1;
}

/* The real library draws the text with a Windows font into a bitmap; the stand-in records the call. */
int windowsfont(int x, int y, int fontheight, int rotation, int fontstyle, int fontunderline,
                const char *facename, const char *content)
{
    if (!port)
        return 0;
    fprintf(port, "WINDOWSFONT %d,%d,%d,%d,%d,%d,\"%s\",\"%s\"\n", x, y, fontheight, rotation, fontstyle,
            fontunderline, facename ? facename : "", content ? content : "");
    return 1;
}

int sendcommand(const char *command)
{
    if (!port)
        return 0;
    fprintf(port, "%s\n", command);
    return 1;
}

int printlabel(const char *set, const char *copy)
{
    if (!port)
        return 0;
    fprintf(port, "PRINT %s,%s\n", set, copy);
    return 1;
}
