/*
 * Stand-in for ELUSBRTExportToExcel.dll (see README). The real one charts a data file in Excel,
 * a host program that is not rebuilt here. This one reads the data file and writes it as a
 * spreadsheet (CSV) file beside it: X.txt gives X.csv. With bGenChartWithFahrenheit set, the
 * temperature columns (temperature, high and low alarm, dew point) are converted to °F.
 *
 * The program passes Windows paths; backslashes are read as slashes.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Columns of the data file that hold °C. */
static int IsTemperatureColumn(int column)
{
    return column == 2 || column == 3 || column == 4 || column == 8;
}

static void WriteRow(FILE *out, char *line, int fahrenheit)
{
    int column = 0;
    char *field = line;
    for (;;) {
        char *end = strchr(field, ',');
        if (end)
            *end = '\0';
        if (fahrenheit && IsTemperatureColumn(column) && *field)
            fprintf(out, "%.1f", atof(field) * 9.0 / 5.0 + 32.0);
        else
            fputs(field, out);
        if (!end)
            break;
        fputc(',', out);
        field = end + 1;
        column++;
    }
    fputc('\n', out);
}

void GenerateChart(const char *fileName, int bGenChartWithFahrenheit)
{
    char path[4096], target[4096], line[4096];
    FILE *in, *out;

    snprintf(path, sizeof path, "%s", fileName);
    for (char *p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    snprintf(target, sizeof target, "%s", path);
    char *dot = strrchr(target, '.');
    if (dot && strcmp(dot, ".txt") == 0)
        *dot = '\0';
    strncat(target, ".csv", sizeof target - strlen(target) - 1);

    in = fopen(path, "r");
    if (!in)
        return;
    out = fopen(target, "w");
    if (!out) {
        fclose(in);
        return;
    }
    /* The header names the unit. */
    if (fgets(line, sizeof line, in)) {
        line[strcspn(line, "\r\n")] = '\0';
        if (bGenChartWithFahrenheit)
            for (char *unit = strstr(line, "\xc2\xb0" "C"); unit; unit = strstr(unit, "\xc2\xb0" "C"))
                unit[2] = 'F';
        fprintf(out, "%s\n", line);
    }
    while (fgets(line, sizeof line, in)) {
        line[strcspn(line, "\r\n")] = '\0';
        if (*line)
            WriteRow(out, line, bGenChartWithFahrenheit);
    }
    fclose(out);
    fclose(in);
}
